/*
 * Answers a forward-to-terminal request by passing its target and message to the terminal service.
 * The service's message and response code are copied into a ForwardToTerminalResponse. The call
 * runs inside the base class's async wrapper, so it is traced at debug level and any failure is
 * logged and rethrown.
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
  public class ForwardToTerminalHandler : BaseHandler, IAgentHandler<ForwardToTerminalRequest, ForwardToTerminalResponse>
  {
    private readonly ITerminalService _terminalService;

    public ForwardToTerminalHandler(ILoggerFactory loggerFactory, ITerminalService terminalService) : base(loggerFactory.CreateLogger<ForwardToTerminalHandler>())
    {
      _terminalService = terminalService;
    }

    public async Task<ForwardToTerminalResponse> Handle(ForwardToTerminalRequest request, CancellationToken cancellationToken)
    {
      // A null request throws before any logging or service call.
      if (request is null)
      {
        throw new ArgumentNullException(nameof(request));
      }

      return await ExecuteRequestAndHandleAsync<ForwardToTerminalResponse>(async () =>
      {
        var forwardToTerminalResponse = await _terminalService.ForwardToTerminal(request.Target, request.Message);
        return new ForwardToTerminalResponse
        {
          Message = forwardToTerminalResponse.Message,
          Code = forwardToTerminalResponse.ResponseCode
        };
      });
    }
  }
}
