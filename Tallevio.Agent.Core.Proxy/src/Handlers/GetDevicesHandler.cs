/*
 * Returns the scan service's device list unchanged for a scanner-devices request. Nothing here
 * adds tracing or error logging, so a failing service call reaches the caller as is.
 */
using System;
using System.Threading.Tasks;
using Tallevio.Agent.Core.Proxy.Requests;
using SolrirexAgent.Models;
using System.Threading;
using ZenroVan.Services;

namespace Tallevio.Agent.Core.Proxy.Handlers;

public class GetDevicesHandler : IAgentHandler<GetScannerDevicesRequest, AgentResponseDevices>
{
  private readonly IScanService _scanService;

  public GetDevicesHandler(IScanService scanService)
  {
    _scanService = scanService;
  }

  public async Task<AgentResponseDevices> Handle(GetScannerDevicesRequest request, CancellationToken cancellationToken)
  {
    if (request is null)
    {
      throw new ArgumentNullException(nameof(request));
    }

    return await _scanService.GetDevices();
  }
}
