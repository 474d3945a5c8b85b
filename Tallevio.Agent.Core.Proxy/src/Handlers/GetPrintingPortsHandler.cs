/*
 * Answers a printing-ports request by fetching the ports from the printing service synchronously
 * and returning them inside an AgentResponsePrintingPorts.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tallevio.Agent.Core.Proxy.Requests;
using SolrirexAgent.Models;
using ZenroVan.Services;

namespace Tallevio.Agent.Core.Proxy.Handlers;

public class GetPrintingPortsHandler : IAgentHandler<GetPrintingPortsRequest, AgentResponsePrintingPorts>
{
  private readonly IPrintingService _printingService;

  public GetPrintingPortsHandler(IPrintingService printingService)
  {
    _printingService = printingService;
  }

  public Task<AgentResponsePrintingPorts> Handle(GetPrintingPortsRequest request, CancellationToken cancellationToken)
  {
    if (request is null)
    {
      throw new ArgumentNullException(nameof(request));
    }
    var response = _printingService.GetPrintingPorts();
    // Handle is not async, so any service exception escapes Handle directly instead of faulting
    // the returned task.
    return Task.FromResult(new AgentResponsePrintingPorts
    {
      PrintingPorts = response
    });

  }
}
