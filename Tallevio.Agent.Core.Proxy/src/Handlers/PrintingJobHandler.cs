/*
 * Submits a print job by passing the request, itself a PrintingJob, straight to the printing
 * service. The call is synchronous, so by the time Handle returns, the service call has returned
 * or thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Tallevio.Agent.Core.Proxy.Requests;
using ZenroVan.Services;

namespace Tallevio.Agent.Core.Proxy.Handlers;

public class PrintingJobHandler : IRequestHandler<CreatePrintingJobRequest>
{
  private readonly IPrintingService _printingService;

  public PrintingJobHandler(IPrintingService printingService)
  {
    _printingService = printingService;
  }

  public Task Handle(CreatePrintingJobRequest request, CancellationToken cancellationToken)
  {
    if (request is null)
    {
      throw new ArgumentNullException(nameof(request));
    }
    _printingService.CreatePrintingJob(request);
    return Task.CompletedTask;
  }
}
