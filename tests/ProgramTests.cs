/*
 * Runs the built agent as a process, the way it is launched. One test takes port 3002 and expects
 * the agent to answer on 3003. The other runs it under a Node script that plays the Electron host
 * and talks to it through standard input and output.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text.Json;
using Tallevio.Agent.Server.Providers;

namespace Solrirex.Agent.Tests;

/// <summary>
/// The built program as it is started, on its own and under the Electron host's stand-in.
/// </summary>
public class ProgramTests
{
    [Fact]
    public async Task Main_WithPort3002Taken_AnswersOn3003()
    {
        // Port 3002 is held on all interfaces, so the agent must move on to 3003.
        var taken = new TcpListener(IPAddress.Any, 3002);
        taken.Start();
        using var program = Process.Start(new ProcessStartInfo("dotnet", "Tallevio.Agent.Server.dll") { RedirectStandardOutput = true })!;
        // Drains the redirected output so that the child never blocks on a full pipe.
        program.BeginOutputReadLine();
        try
        {
            JsonElement? reply = null;
            // Up to 100 attempts 300 ms apart, roughly 30 seconds, while the agent starts up. A
            // refused connection surfaces as WebSocketException.
            for (var attempt = 0; reply == null && attempt < 100; attempt++)
            {
                try
                {
                    reply = await AgentFixture.Send(3003, "hs", new { RequestType = "HostInformation" });
                }
                catch (WebSocketException)
                {
                    await Task.Delay(300);
                }
            }

            Assert.Equal(Environment.MachineName, reply?.GetProperty("name").GetString());
        }
        finally
        {
            // true also kills child processes, so that no agent keeps a port after the test.
            program.Kill(true);
            taken.Stop();
        }
    }

    [Fact]
    public async Task Tray_UnderTheElectronHost_ShowsTheMenu_AndCopiesTheAgentId()
    {
        // Counted up from the build output folder to where stubs sits.
        var hostScript = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/ElectronHost/host.js");
        using var host = Process.Start(new ProcessStartInfo("node", [hostScript, Path.Combine(AppContext.BaseDirectory, "Tallevio.Agent.Server")])
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        })!;
        host.BeginErrorReadLine();
        try
        {
            // The host prints each event as a line, the event name, a space, then its arguments,
            // and create-tray carries the menu as JSON.
            var menu = await ReadEvent(host, "create-tray");
            foreach (var label in new[] { "Select Environment", "Copy Agent ID to clipboard", "Quit Solrirex Agent", "Version: " + VersionProvider.GetVersion() })
            {
                Assert.Contains($"\"label\":\"{label}\"", menu);
            }

            // Writing a menu label to the host's input clicks that item.
            await host.StandardInput.WriteLineAsync("Copy Agent ID to clipboard");
            var clipboard = await ReadEvent(host, "clipboard-writeText");

            // The agent ID copied to the clipboard is compared with the one stored in
            // secrets.json.
            var secrets = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Tallevio.Agent.Server", "build", "secrets.json");
            var agentId = JsonDocument.Parse(File.ReadAllText(secrets)).RootElement.GetProperty("agentId").GetString();
            Assert.Equal($"clipboard-writeText [\"{agentId}\",\"\"]", clipboard);
        }
        finally
        {
            host.Kill(true);
        }
    }

    private static async Task<string> ReadEvent(Process host, string name)
    {
        string? line;
        do
        {
            // Skips other events. Each line has 60 seconds to arrive, and an empty string is
            // returned if output ends first.
            line = await host.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(60));
        } while (line != null && !line.StartsWith(name + " "));
        return line ?? string.Empty;
    }
}
