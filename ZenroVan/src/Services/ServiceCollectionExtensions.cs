/*
 * Registers the agent's services and data-access components in the dependency injection container,
 * all as singletons, so each interface resolves to one shared instance for the application's
 * lifetime.
 */
using Microsoft.Extensions.DependencyInjection;
using ZenroVan.DataAccess.CashDrawer;
using ZenroVan.DataAccess.PayPad;
using ZenroVan.DataAccess.Printing;
using ZenroVan.DataAccess.Station;

namespace ZenroVan.Services
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection ServiceObjects(this IServiceCollection services)
        {
            services.AddHttpClient<PaypadClient>("PaypadClient");
            // A single HttpClient is created from the named PaypadClient configuration and
            // registered as a singleton, so any singleton that needs an HttpClient receives this
            // one shared instance.
            services.AddSingleton(provider => provider.GetRequiredService<IHttpClientFactory>().CreateClient("PaypadClient"));
            
            services
                .AddSingleton<ITerminalService, TerminalService>()
                .AddSingleton<ICashDrawerService, CashDrawerService>()
                .AddSingleton<IPrintingService, PrintingService>()
                .AddSingleton<IHostService, HostService>()

                .AddSingleton<IFileDataAccess, FileDataAccess>()
                .AddSingleton<ICashDrawerFactory, CashDrawerFactory>()

                .AddSingleton<IPaypadClient, PaypadClient>()

                .AddSingleton<IPrinterFactory, PrinterFactory>()

                .AddSingleton<IWorkStationStore, WorkStationStore>();

            return services;
        }
    }
}
