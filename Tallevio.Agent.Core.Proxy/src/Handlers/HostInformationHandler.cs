/*
 * Answers a host-information request with whatever the host service returns. The call runs through
 * the base class's synchronous wrapper for debug tracing and error logging.
 */
using Microsoft.Extensions.Logging;
using Tallevio.Agent.Core.Proxy.Requests;
using SolrirexAgent.Models;
using ZenroVan.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Tallevio.Agent.Core.Proxy.Handlers
{
  public class HostInformationHandler : BaseHandler, IAgentHandler<HostInformationRequest, HostInformation>
  {
    private readonly IHostService _hostService;

    public HostInformationHandler(ILoggerFactory loggerFactory, IHostService hostService) : base(loggerFactory.CreateLogger<HostInformationHandler>())
    {
      _hostService = hostService;
    }

    public Task<HostInformation> Handle(HostInformationRequest request, CancellationToken cancellationToken)
    {
      if (request is null)
      {
        throw new ArgumentNullException(nameof(request));
      }

      // The lookup runs before Task.FromResult is reached. An exception from it is logged by the
      // wrapper and then thrown by Handle itself, not stored in the returned task.
      return Task.FromResult(ExecuteRequestAndHandle(() => _hostService.GetHostInformation()));
    }
  }
}
