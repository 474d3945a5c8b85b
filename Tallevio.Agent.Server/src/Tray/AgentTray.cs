/*
 * Builds the system tray icon and its context menu through Electron, resolving configuration,
 * token and secrets services from the running web application. Outside Production, a submenu lists
 * each configured environment, and choosing one switches the active server, forces a new token and
 * shows a notification. Other items copy the agent ID, quit Electron and stop the host, and show
 * the version. Click handlers are synchronous, so each one hands its async work to
 * HandleAsyncTask.
 */
using ElectronNET.API;
using ElectronNET.API.Entities;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Tallevio.Agent.Server.Configuration;
using Tallevio.Agent.Server.Providers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Tallevio.Agent.Server.Tray
{
    public class AgentTray
    {
        private readonly WebApplication _app;

        private const string Production = "Production";
        private const string Assets = "Assets";
        private const string IconName = "icon.png";

        public AgentTray(WebApplication app)
        {
            _app = app;
        }

        /// <summary>
        /// Creates the Tray icon
        /// </summary>
        public async Task CreateTrayAsync()
        {
            var tray = Electron.Tray;
            // The path is resolved against the process's current working directory, so the Assets
            // folder must sit under the directory the process was started in.
            var iconPath = Path.Combine(Directory.GetCurrentDirectory(), Assets, IconName);
            tray.SetImage(iconPath);

            var apiConfiguration = _app.Services.GetRequiredService<ApiConfiguration>();
            var tokenService = _app.Services.GetRequiredService<ITokenService>();

            var contextMenu = new List<MenuItem>();

            // The comparison ignores case, so "production" in any casing also hides the
            // environment submenu.
            if (!string.Equals(apiConfiguration.Environment, Production, StringComparison.OrdinalIgnoreCase))
            {
                // Names come from the Environments keys at the time the menu is built;
                // environments added later get no item.
                var envMenuItems = apiConfiguration.Environments.Keys.Select(env => new MenuItem
                {
                    Label = env,
                    Click = () =>
                    {
                        HandleAsyncTask(async () =>
                        {
                            tokenService.SetEnvironment(env);
                            await tokenService.RefreshTokenAsync(true);
                            // Shown whether or not a token was obtained, because RequestTokenAsync
                            // only logs its failures.
                            Electron.Notification.Show(new NotificationOptions("Environment changed", $"Now using {env} environment.") { TimeoutType = "default" });
                        });
                    }
                }).ToArray();

                contextMenu.Add(new MenuItem
                {
                    Label = "Select Environment",
                    Type = MenuType.submenu,
                    Submenu = envMenuItems
                });

                contextMenu.Add(new MenuItem { Type = MenuType.separator });
            }

            contextMenu.Add(new MenuItem
            {
                Label = "Copy Agent ID to clipboard",
                Click = () =>
                {
                    HandleAsyncTask(async () =>
                    {
                        // Resolved at click time; GetSecretsAsync creates an empty file if one is
                        // missing, and in that case an empty string is copied.
                        var secretProvider = _app.Services.GetRequiredService<ISecretsProvider>();
                        var secrets = await secretProvider.GetSecretsAsync();
                        var logger = _app.Services.GetRequiredService<ILogger<Program>>();
                        Electron.Clipboard.WriteText(secrets.AgentId);
                        logger.LogInformation("Copying id: {Id}", secrets.AgentId);
                        Electron.Notification.Show(new NotificationOptions("Copy Agent Id", "Agent ID copied to clipboard.") { TimeoutType = "2000" });
                    });
                }
            });

            contextMenu.Add(new MenuItem
            {
                Label = "Quit Solrirex Agent",
                Click = () =>
                {
                    HandleAsyncTask(async () =>
                    {
                        // The tray is removed before Electron quits, and the web host is stopped
                        // last.
                        tray.Destroy();
                        Electron.App.Quit();
                        await _app.StopAsync();
                    });
                }
            });

            var version = VersionProvider.GetVersion();
            // This item has no Click handler, so it only displays the version.
            contextMenu.Add(new MenuItem
            {
                Label = $"Version: {version}",
            });

            tray.Show(iconPath, [.. contextMenu]);
            tray.SetToolTip("Solrirex Agent");
        }

        /// <summary>
        /// Being async void lets a synchronous Click delegate start the work; the click returns at
        /// the first incomplete await.
        /// </summary>
        private async void HandleAsyncTask(Func<Task> action)
        {
            await action.Invoke();
        }
    }
}
