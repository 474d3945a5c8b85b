/*
 * Shared base for handlers that want debug tracing and error logging around a service call. The
 * generic overloads capture the executor's result in a local through a wrapper delegate. They hand
 * that wrapper to the non-generic overload, which owns the try/catch. On failure it logs and
 * rethrows, so the local is returned only after a successful run.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Tallevio.Agent.Core.Proxy.Handlers
{
  public abstract class BaseHandler
  {
    private ILogger Logger { get; }

    protected BaseHandler(ILogger logger)
    {
      // Failing at construction lets every later logging call assume a logger exists.
      Logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    protected TOut ExecuteRequestAndHandle<TOut>(Func<TOut> requestExecutor)
    {
      var result = default(TOut);
      Logger.LogDebug($"Entering: {requestExecutor.Method.Name}");

      ExecuteRequestAndHandle(() => { result = requestExecutor(); });

      Logger.LogDebug($"Leaving: {requestExecutor.Method.Name}");

      return result;
    }
    protected async Task<TOut> ExecuteRequestAndHandleAsync<TOut>(Func<Task<TOut>> requestExecutor)
    {
      var result = default(TOut);
      Logger.LogDebug($"Entering: {requestExecutor.Method.Name}");

      await ExecuteRequestAndHandleAsync(async () => { result = await requestExecutor(); });

      Logger.LogDebug($"Leaving: {requestExecutor.Method.Name}");

      return result;
    }
    private async Task ExecuteRequestAndHandleAsync(Func<Task> requestExecutor)
    {
      try
      {
        Logger.LogDebug("Entering: {MethodName}", requestExecutor.Method.Name);
        await requestExecutor();
        Logger.LogDebug("Leaving: {MethodName}", requestExecutor.Method.Name);
      }
      catch (Exception ex)
      {
        HandleError(ex);
        throw;
      }
    }

    protected void ExecuteRequestAndHandle(Action requestExecutor)
    {
      try
      {
        Logger.LogDebug("Entering: {MethodName}", requestExecutor.Method.Name);
        requestExecutor();
        Logger.LogDebug("Leaving: {MethodName}", requestExecutor.Method.Name);
      }
      catch (Exception ex)
      {
        HandleError(ex);
        throw;
      }
    }
    /// <summary>
    /// Only the exception message is logged, at information level; the stack trace survives through
    /// the caller's bare rethrow.
    /// </summary>
    private void HandleError(Exception ex)
    {
      Logger.LogInformation("{Error}", ex.Message);
    }
  }
}
