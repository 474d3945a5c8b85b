/*
 * Carries the terminal target and message for forwarding; both start empty and are init-only.
 */
using MediatR;
using SolrirexAgent.Models;

namespace Tallevio.Agent.Core.Proxy.Requests
{
  public class ForwardToTerminalRequest : AgentRequest, IRequest<ForwardToTerminalResponse>
  {
    public string Target { get; init; } = string.Empty;
    public string Message { get; init; } = string.Empty;
  }
}
