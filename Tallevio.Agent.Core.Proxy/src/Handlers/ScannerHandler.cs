/*
 * Runs a scan by handing the request, itself a ScanRequest, to the scan service and returning its
 * AgentResponseScan unchanged. A null request is rejected before the service is reached.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tallevio.Agent.Core.Proxy.Requests;
using SolrirexAgent.Models;
using ZenroVan.Services;

namespace Tallevio.Agent.Core.Proxy.Handlers;

public class ScannerHandler : IAgentHandler<ScannerRequest, AgentResponseScan>
{
  private readonly IScanService _scanService;

  public ScannerHandler(IScanService scanService)
  {
    _scanService = scanService;
  }

  public async Task<AgentResponseScan> Handle(ScannerRequest request, CancellationToken cancellationToken)
  {
    if (request is null)
    {
      throw new ArgumentNullException(nameof(request));
    }

    return await _scanService.ScanDocuments(request);
  }
}
