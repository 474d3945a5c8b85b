using MediatR;

namespace Tallevio.Agent.Core.Proxy.Handlers;

/// <summary>
/// A handler of one agent request; being a MediatR handler, it is registered by the assembly scan
/// in AddAgentServices.
/// </summary>
public interface IAgentHandler<in TRequest, TResponse> : IRequestHandler<TRequest, TResponse>
  where TRequest : IRequest<TResponse>
{
}
