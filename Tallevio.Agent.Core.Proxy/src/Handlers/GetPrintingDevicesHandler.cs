/*
 * Handles a printing-devices request by calling the printing service synchronously and wrapping
 * the returned collection in an AgentResponsePrintingDevices.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tallevio.Agent.Core.Proxy.Requests;
using SolrirexAgent.Models;
using ZenroVan.Services;

namespace Tallevio.Agent.Core.Proxy.Handlers;

public class GetPrintingDevicesHandler : IAgentHandler<GetPrintingDevicesRequest, AgentResponsePrintingDevices>
{
  private readonly IPrintingService _printingService;

  public GetPrintingDevicesHandler(IPrintingService printingService)
  {
    _printingService = printingService;
  }

  public Task<AgentResponsePrintingDevices> Handle(GetPrintingDevicesRequest request, CancellationToken cancellationToken)
  {
    if (request is null)
    {
      throw new ArgumentNullException(nameof(request));
    }
    var response = _printingService.GetPrintingDevices();
    // Handle is not async, so an exception from the service is thrown by Handle itself rather than
    // stored in the returned task.
    return Task.FromResult(new AgentResponsePrintingDevices
    {
      PrintingDevices = response
    });

  }
}
