/*
 * Builds the agent's ASP.NET Core host and serves its two WebSocket endpoints. CreateAgentBuilder
 * registers the agent services, API settings, token and secrets singletons, Electron hosting, an
 * open CORS policy, log4net and a Kestrel listener on the given port. ConfigureApplicationAsync
 * runs on the built application: it initializes the agent id, then adds middleware that handles
 * "/ws" and "/hs" itself and passes every other path on. Both endpoints give the accepted socket
 * to a WebSocketRequestHandler, but only "/ws" checks a token.
 */
using ElectronNET.API;
using MediatR;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Tallevio.Agent.Core.Proxy;
using Tallevio.Agent.Server.Configuration;
using Tallevio.Agent.Server.Models;
using Tallevio.Agent.Server.Providers;
using System.Text.Json;

namespace Tallevio.Agent.Server;

public static class AgentWebApplication 
{
    /// <summary>
    /// создание и настройка Web API приложения
    /// </summary>
    /// <param name="app">Web API приложения</param>
    public static async Task ConfigureApplicationAsync(WebApplication app)
    {
        // The agent id is initialized and awaited before any middleware is added, so this method
        // does not return until it is done.
        var tokenService = app.Services.GetRequiredService<ITokenService>();
        await tokenService.InitializeAgentIdAsync();

        // The policy name must match the one registered in CreateAgentBuilder.
        app.UseCors("AllowSpecificOrigins");

        // Настройка маршрутов для WebSockets
        app.UseWebSockets();

        // For "/ws" and "/hs" this middleware ends the request itself and never calls next.
        app.Use(
            async (HttpContext context, RequestDelegate next) =>
            {
                if (context.Request.Path == "/ws")
                {
                    if (context.WebSockets.IsWebSocketRequest)
                    {
                        var lifetime = context.RequestServices.GetRequiredService<IHostApplicationLifetime>();
                        var mediator = context.RequestServices.GetRequiredService<IMediator>();
                        var tokenService = context.RequestServices.GetRequiredService<ITokenService>();

                        // The token is refreshed before it is read, so the comparison below uses
                        // the value current at connection time.
                        await tokenService.RefreshTokenAsync(false);

                        var secretsProvider = context.RequestServices.GetRequiredService<ISecretsProvider>();
                        var token = secretsProvider.GetToken();

                        // A missing "token" query value or any mismatch returns 401 before the
                        // socket is accepted, so no handler is created for the request.
                        if (!context.Request.Query.TryGetValue("token", out var clientToken) || token != clientToken)
                        {
                            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                            return;
                        }

                        var webSocketHandler = new WebSocketRequestHandler(lifetime, mediator, ConnectionType.Authorized);

                        // The socket is disposed when InvokeAsync returns, so the handler's work
                        // must finish within this call.
                        using var webSocket = await context.WebSockets.AcceptWebSocketAsync();

                        await webSocketHandler.InvokeAsync(webSocket);
                    }
                    else
                    {
                        // A plain HTTP request to "/ws" gets 400 and is not passed on.
                        context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    }
                }
                else if (context.Request.Path == "/hs")
                {
                    if (context.WebSockets.IsWebSocketRequest)
                    {
                        var lifetime = context.RequestServices.GetRequiredService<IHostApplicationLifetime>();
                        var mediator = context.RequestServices.GetRequiredService<IMediator>();

                        // No token is checked here; the handler receives
                        // ConnectionType.Unauthorized instead.
                        var webSocketHandler = new WebSocketRequestHandler(lifetime, mediator, ConnectionType.Unauthorized);


                        using var webSocket = await context.WebSockets.AcceptWebSocketAsync();

                        await webSocketHandler.InvokeAsync(webSocket);

                    }
                    else
                    {
                        context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    }
                }
                else
                {
                    await next.Invoke(context);
                }
            }
        );

    }

    /// <summary>
    /// Создает и конфигурирует WebApplicationBuilder с использованием информации из файла конфигурации appsettings.json,
    /// переменных окружения и параметров запуска приложения.
    /// Добавляет необходимые сервисы и настраивает параметры CORS, логирование и сервер Kestrel.
    /// </summary>
    /// <param name="args">Аргументы запуска приложения</param>
    /// <param name="port">Номер порта для прослушивания</param>
    public static WebApplicationBuilder CreateAgentBuilder(string[] args, int port)
    {
        var builder = WebApplication.CreateBuilder(args);

        // This configuration is built separately from builder.Configuration and is only used for
        // ApiConfiguration below. Later sources win, so an environment variable overrides both
        // JSON files.
        var config = new ConfigurationBuilder()
            .AddJsonFile("appsettings.json", optional: true, reloadOnChange: true)
            .AddJsonFile("appsettings.Development.json", optional: true, reloadOnChange: true)
            .AddEnvironmentVariables()
            .Build();

#pragma warning disable CS1591
        builder.Services.AddAgentServices();

        // If the section is missing, a default ApiConfiguration is registered.
        var apiConfig = config.GetSection(ApiConfiguration.ConfigurationPath).Get<ApiConfiguration>() ?? new ApiConfiguration();
        builder.Services.AddSingleton(apiConfig);
        // Registers a named HttpClient called "DynamicClient".
        builder.Services.AddHttpClient("DynamicClient");
        builder.Services.AddSingleton<ITokenService, TokenService>();
        builder.Services.AddSingleton<ISecretsProvider, SecretsProvider>();
#pragma warning restore CS1591

        builder.WebHost.UseElectron(args);

        // Добавление необходимых сервисов и настройка CORS
        builder.Services.AddCors(options =>
        {
            // Any origin, header and method are allowed.
            options.AddPolicy("AllowSpecificOrigins", builder => builder.AllowAnyOrigin()
                                                                        .AllowAnyHeader()
                                                                        .AllowAnyMethod());
        });

        // Add logging services
        builder.Logging.AddLog4Net();

        // Настройка сервера на определенном порту
        builder.WebHost.ConfigureKestrel(options => options.ListenAnyIP(port));

        return builder;
    }

}
