/*
 * Every request sent through the mediator passes through this step. It awaits the rest of the
 * pipeline and, if anything throws, logs the error with the request type's name before letting it
 * propagate.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;

namespace Tallevio.Agent.Core.Proxy.Behaviors;

public class ExceptionHandlingBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse> where TRequest : IRequest<TResponse>
{
  private readonly ILogger<ExceptionHandlingBehavior<TRequest, TResponse>> _logger;

  public ExceptionHandlingBehavior(ILogger<ExceptionHandlingBehavior<TRequest, TResponse>> logger)
  {
    _logger = logger;
  }

  public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
  {
    try
    {
      return await next();
    }
    catch (Exception ex)
    {
      _logger.LogError(ex, "Exception occurred while handling request {RequestType}: {Message}", typeof(TRequest).Name, ex.Message);
      // A bare throw keeps the original stack trace, so failures are observed here but never
      // swallowed or changed.
      throw;
    }
  }
}
