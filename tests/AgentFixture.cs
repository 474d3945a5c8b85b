/*
 * Runs one agent for the "Agent" test collection, beside an HttpListener that acts as its token
 * server. InitializeAsync starts the listener, uses environment variables to point the Dev server
 * URL at it and SCANNER_DIR at a new temp folder, then builds, configures and starts the agent on
 * a free port. Tests reach the agent through Send, which opens one WebSocket per request.
 * DisposeAsync stops the agent before it closes the listener.
 */
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Tallevio.Agent.Server;

namespace Solrirex.Agent.Tests;

/// <summary>
/// One agent as Program builds it, beside a token server that answers with Token.
/// </summary>
public sealed class AgentFixture : IAsyncLifetime
{
    private HttpListener? _tokenServer;
    private WebApplication? _app;

    /// <summary>
    /// 32 hex digits. The token server hands out this same value, which is what lets Send pass it
    /// as the ws token.
    /// </summary>
    public string Token { get; } = Guid.NewGuid().ToString("N");
    public int Port { get; } = FreePort();
    public string ScannerDir { get; } = Directory.CreateTempSubdirectory().FullName;

    public async Task InitializeAsync()
    {
        _tokenServer = Listen(out var tokenUrl);
        // Answers every request, whatever its path or headers, with status 200 and the same JSON
        // holding Token.
        _ = Task.Run(async () =>
        {
            while (_tokenServer.IsListening)
            {
                var context = await _tokenServer.GetContextAsync();
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes($"{{\"token\":\"{Token}\"}}"));
                context.Response.Close();
            }
        });
        // In .NET environment configuration a double underscore separates sections, so this sets
        // Server:Environments:Dev:Url. Both variables are set before the agent is built.
        Environment.SetEnvironmentVariable("Server__Environments__Dev__Url", tokenUrl);
        Environment.SetEnvironmentVariable("SCANNER_DIR", ScannerDir);

        _app = AgentWebApplication.CreateAgentBuilder([], Port).Build();
        await AgentWebApplication.ConfigureApplicationAsync(_app);
        await _app.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _app!.StopAsync();
        _tokenServer!.Close();
    }

    public Task<JsonElement> Send(object request) => Send(Port, $"ws?token={Token}", request);

    /// <summary>
    /// Sends one request as camelCase JSON and reads the one reply.
    /// </summary>
    public static async Task<JsonElement> Send(int port, string path, object request)
    {
        using var socket = new ClientWebSocket();
        await socket.ConnectAsync(new Uri($"ws://localhost:{port}/{path}"), CancellationToken.None);
        await socket.SendAsync(JsonSerializer.SerializeToUtf8Bytes(request, new JsonSerializerOptions(JsonSerializerDefaults.Web)), WebSocketMessageType.Text, true, CancellationToken.None);
        using var reply = new MemoryStream();
        var buffer = new byte[8192];
        WebSocketReceiveResult result;
        // Keeps reading until EndOfMessage, because a reply larger than the 8192-byte buffer comes
        // in over several receives.
        do
        {
            result = await socket.ReceiveAsync(buffer, CancellationToken.None);
            reply.Write(buffer, 0, result.Count);
        } while (!result.EndOfMessage);
        await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
        return JsonDocument.Parse(reply.ToArray()).RootElement;
    }

    /// <summary>
    /// Starts an HttpListener on a free port of localhost.
    /// </summary>
    public static HttpListener Listen(out string url)
    {
        url = $"http://localhost:{FreePort()}/";
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        return listener;
    }

    public static int FreePort()
    {
        // Port 0 makes the system pick an unused loopback port, which is read back and then
        // released.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

/// <summary>
/// Every test class marked [Collection("Agent")] shares one AgentFixture, and so one agent and one
/// token, and xUnit runs the tests of a collection one at a time.
/// </summary>
[CollectionDefinition("Agent")]
public class AgentCollection : ICollectionFixture<AgentFixture>
{
}
