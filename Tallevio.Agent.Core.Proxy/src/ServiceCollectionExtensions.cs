/*
 * Registers the agent's services, a singleton scan service, and MediatR with the handlers found in
 * this assembly, plus the exception-logging behavior around requests.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Tallevio.Agent.Core.Proxy.Behaviors;
using ZenroVan.Services;

namespace Tallevio.Agent.Core.Proxy;

public static class ServiceCollectionExtensions
{
  public static IServiceCollection AddAgentServices(this IServiceCollection services)
  {
    services.ServiceObjects();
    services.AddSingleton<IScanService, ScanService>();
    services.AddMediatR(cfg =>
        {
           cfg.RegisterServicesFromAssembly(Assembly.GetExecutingAssembly());
           // An open generic registration lets one behavior type wrap every request and response
           // pair, and transient lifetime creates it anew on each resolution.
           cfg.AddOpenBehavior(typeof(ExceptionHandlingBehavior<,>), ServiceLifetime.Transient);
        }
    );
    return services;
  }

}
