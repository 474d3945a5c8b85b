/*
 * Answers a printing-modes request by reading the modes from the printing service synchronously
 * and placing them in an AgentResponsePrintingModes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Tallevio.Agent.Core.Proxy.Requests;
using SolrirexAgent.Models;
using ZenroVan.Services;

namespace Tallevio.Agent.Core.Proxy.Handlers;

public class GetPrintingModesHandler : IAgentHandler<GetPrintingModesRequest, AgentResponsePrintingModes>
{
  private readonly IPrintingService _printingService;

  public GetPrintingModesHandler(IPrintingService printingService)
  {
    _printingService = printingService;
  }

  public Task<AgentResponsePrintingModes> Handle(GetPrintingModesRequest request, CancellationToken cancellationToken)
  {
    if (request is null)
    {
      throw new ArgumentNullException(nameof(request));
    }
    var response = _printingService.GetPrintingModes();
    // The result is already computed, so it is wrapped in a finished task. A service exception
    // surfaces as a direct throw from Handle, not as a faulted task.
    return Task.FromResult(new AgentResponsePrintingModes
    {
      Modes = response
    });

  }
}
