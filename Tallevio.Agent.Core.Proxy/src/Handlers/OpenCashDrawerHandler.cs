/*
 * Opens the cash drawer by passing the request itself, which is a CashDrawerAction, to the
 * cash-drawer service. The call runs inside the base class's synchronous wrapper, and completion
 * is reported with an already finished task.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using Tallevio.Agent.Core.Proxy.Requests;
using ZenroVan.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Tallevio.Agent.Core.Proxy.Handlers
{
  public class OpenCashDrawerHandler : BaseHandler, IRequestHandler<OpenCashDrawerRequest>
  {
    private readonly ICashDrawerService _cashDrawerService;

    public OpenCashDrawerHandler(ICashDrawerService cashDrawerService, ILoggerFactory loggerFactory) : base(loggerFactory.CreateLogger<OpenCashDrawerHandler>())
    {
      // Checking the service here makes a null dependency fail at construction instead of on the
      // first request.
      _cashDrawerService = cashDrawerService ?? throw new ArgumentNullException(nameof(cashDrawerService));
    }

    public Task Handle(OpenCashDrawerRequest request, CancellationToken cancellationToken)
    {
      if (request is null)
      {
        throw new ArgumentNullException(nameof(request));
      }

      ExecuteRequestAndHandle(() => _cashDrawerService.ExecuteCashDrawerAction(request));
      return Task.CompletedTask;
    }
  }
}
