using System.Net.WebSockets;
using MediatR;
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Primitives;
using SolrirexAgent.Models;
using Tallevio.Agent.Server;
using Tallevio.Agent.Server.Tray;
using ElectronNET;
using ElectronNET.API;

class Program
{
    private static async Task Main(string[] args)
    {
        // Define a list of network ports to try sequentially
        List<int> portsToTry = new List<int> { 3002, 3003, 3004, 3005, 3006, 3007, 3008, 3009, 3010, 3011 };

        // Retry counter for port conflict resolution
        int retryCount = 0;
        bool hostStarted = false;

        var builder = AgentWebApplication.CreateAgentBuilder(args, portsToTry.First());
        var app = builder.Build();

        // Retry loop for port conflicts
        while (!hostStarted && retryCount < portsToTry.Count)
        {
            try
            {
                // Configure and run the application
                await AgentWebApplication.ConfigureApplicationAsync(app);

                // Conditionally create Electron tray icon ONLY when running inside Electron shell
                if (HybridSupport.IsElectronActive)
                {
                    // The tray is created again on each attempt, bound to the current app.
                    var tray = new AgentTray(app);
                    await tray.CreateTrayAsync();
                }

                // RunAsync() starts the web server - only call ONCE after ConfigureApplicationAsync()
                await app.RunAsync();
                // RunAsync returns only when the host shuts down, so this flag ends the loop after
                // a normal run, not at startup.
                hostStarted = true; // Exit retry loop after the server has run
            }
            catch (IOException ex) when (IsAddressInUseException(ex))
            {
                // Port conflict detected, try next port in the list
                retryCount++;
                // The failed app is released before it is replaced.
                await app.DisposeAsync();
                // Create new builder with next port
                builder = AgentWebApplication.CreateAgentBuilder(args, portsToTry[retryCount % portsToTry.Count]);
                // A fresh builder and app are made for each attempt rather than rerunning the
                // previous one. The modulo maps retry 1 to 3003 and retry 9 to 3011.
                app = builder.Build();

                // After the tenth conflict the loop condition fails, so this final message is
                // logged instead of a retry notice.
                string logMessage = retryCount == portsToTry.Count
                    ? "The Solrirex Agent application cannot be started. No available port in range 3002 to 3011."
                    : $"Port conflict detected. Retrying with next port (attempt {retryCount}/10)...";

                app.Logger.LogInformation(logMessage);
                Console.WriteLine(logMessage);
            }
        }
    }

    internal static bool IsAddressInUseException(Exception ex)
    {
        // Only a port conflict wrapped as the inner exception counts; any other failure escapes
        // the loop and ends Main.
        return ex.InnerException is AddressInUseException;
    }
}
