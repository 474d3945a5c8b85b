using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text.Json;

namespace Solrirex.Agent.Tests;

public class ProgramTests
{
    [Fact]
    public async Task Main_WithPort3002Taken_AnswersOn3003()
    {
        var taken = new TcpListener(IPAddress.Any, 3002);
        taken.Start();
        using var program = Process.Start(new ProcessStartInfo("dotnet", "Tallevio.Agent.Server.dll") { RedirectStandardOutput = true })!;
        program.BeginOutputReadLine();
        try
        {
            JsonElement? reply = null;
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
            program.Kill(true);
            taken.Stop();
        }
    }
}
