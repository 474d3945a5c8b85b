/*
 * Sends each request type to the shared agent over a real WebSocket and checks the camelCase JSON
 * reply. Scanners are folders under the fixture's ScannerDir. Serial output is caught by ReadCom1
 * through a socat pseudo-terminal linked as COM1. The payment terminal is a local HttpListener. A
 * failed job is checked through its error reply, whose text starts with "An error occurred: ".
 */
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using Tallevio.Agent.Server.Providers;

namespace Solrirex.Agent.Tests;

/// <summary>
/// Each job through a WebSocket client of the running agent.
/// </summary>
[Collection("Agent")]
public class AgentJobTests(AgentFixture agent)
{
    /// <summary>
    /// The hs path takes no token, and the helper is called with the port alone.
    /// </summary>
    [Fact]
    public async Task HostInformation_AnswersAnyoneOnHs()
    {
        var reply = await AgentFixture.Send(agent.Port, "hs", new { RequestType = "HostInformation" });

        Assert.Equal(Environment.MachineName, reply.GetProperty("name").GetString());
        Assert.Equal(VersionProvider.GetVersion(), reply.GetProperty("version").GetString());
    }

    /// <summary>
    /// The fixture's token is accepted on ws, while an empty or different token is refused with 401
    /// during the handshake.
    /// </summary>
    [Fact]
    public async Task Ws_ServesOnlyTheTokenFromTheApiServer()
    {
        var reply = await agent.Send(new { RequestType = "HostInformation" });

        Assert.Equal(Environment.MachineName, reply.GetProperty("name").GetString());
        Assert.Equal(HttpStatusCode.Unauthorized, await ConnectStatus(agent.Port, "ws?token="));
        Assert.Equal(HttpStatusCode.Unauthorized, await ConnectStatus(agent.Port, "ws?token=wrong"));
    }

    /// <summary>
    /// Installed printers vary by machine, so only the last six devices, the fixed ports, are
    /// checked. Each port supports DIRECT and DOS only.
    /// </summary>
    [Fact]
    public async Task GetPrinters_ListsThePortsWithDirectAndDos()
    {
        var reply = await agent.Send(new { RequestType = "GetPrinters" });

        var devices = reply.GetProperty("printingDevices").EnumerateArray().ToList();
        Assert.Equal(["LPT1", "LPT2", "COM1", "COM2", "COM3", "COM4"], devices.TakeLast(6).Select(d => d.GetProperty("printingTarget").GetString()));
        Assert.All(devices.TakeLast(6), d => Assert.Equal(["DIRECT", "DOS"], d.GetProperty("supportedModes").EnumerateArray().Select(m => m.GetString())));
    }

    [Fact]
    public async Task GetPrinterPorts_ListsThePorts()
    {
        var reply = await agent.Send(new { RequestType = "GetPrinterPorts" });

        Assert.Equal(["LPT1", "LPT2", "COM1", "COM2", "COM3", "COM4"], reply.GetProperty("printingPorts").EnumerateArray().Select(p => p.GetProperty("name").GetString()));
    }

    [Fact]
    public async Task GetPrintModes_GivesTheFourModes()
    {
        var reply = await agent.Send(new { RequestType = "GetPrintModes" });

        Assert.Equal(["WINDOWS", "RAW", "DIRECT", "DOS"], reply.GetProperty("modes").EnumerateArray().Select(m => m.GetString()));
    }

    /// <summary>
    /// The stub scanner treats the subfolder Scanner1 as a device and yields its images in name
    /// order, so the widths come back as [40, 30]. The PNG pages are returned re-encoded as JPEG
    /// data URLs, and twainData holds page1. The folder stays in the shared ScannerDir after the
    /// test.
    /// </summary>
    [Fact]
    public async Task Scanner_ListsTheDevice_AndScanImageReturnsItsPagesAsJpeg()
    {
        var device = Directory.CreateDirectory(Path.Combine(agent.ScannerDir, "Scanner1")).FullName;
        foreach (var (name, width) in new[] { ("page1.png", 40), ("page2.png", 30) })
        {
            using var bitmap = new Bitmap(width, 20);
            bitmap.Save(Path.Combine(device, name), ImageFormat.Png);
        }

        var devices = await agent.Send(new { RequestType = "Scanner" });
        var scan = await agent.Send(new { RequestType = "ScanImage", DeviceId = "Scanner1" });
        var unknown = await agent.Send(new { RequestType = "ScanImage", DeviceId = "Nowhere" });

        Assert.Equal("Scanner1", devices.GetProperty("twainDevices")[0].GetProperty("id").GetString());
        var pages = scan.GetProperty("scannedDocuments").EnumerateArray().ToList();
        Assert.Equal([40, 30], pages.Select(p => p.GetProperty("imageWidth").GetInt32()));
        Assert.All(pages, p => Assert.StartsWith("data:image/jpeg;base64,/9j/", p.GetProperty("base64String").GetString()));
        Assert.Equal(40, scan.GetProperty("twainData").GetProperty("imageWidth").GetInt32());
        Assert.Equal("Exception", unknown.GetProperty("agentReturnCode").GetString());
        Assert.Equal("no devices found", unknown.GetProperty("exceptionError").GetString());
    }

    [Fact]
    public async Task CreatePrintJob_Direct_WritesTheTextToCom1()
    {
        // The second request is longer than one 4096-byte receive, and is one job too.
        foreach (var text in new[] { "Total", string.Concat(Enumerable.Repeat("Total 1.00\n", 400)) })
        {
            // ReadCom1 reads exactly text.Length bytes, which are 5 and 4400 (400 × 11). The empty
            // PrintingJobCreated reply must be the raw text {}.
            var bytes = await ReadCom1(text.Length, async () => Assert.Equal("{}", (await agent.Send(new
            {
                RequestType = "CreatePrintJob",
                PrintingTarget = "COM1",
                PrintingMode = "DIRECT",
                Base64PrintingContent = Convert.ToBase64String(Encoding.UTF8.GetBytes(text))
            })).GetRawText()));

            Assert.Equal(text, Encoding.ASCII.GetString(bytes));
        }
    }

    [Fact]
    public async Task CreatePrintJob_ToAnUnlistedTarget_RepliesTheError()
    {
        // LPT9 is not among the listed ports.
        var reply = await agent.Send(new { RequestType = "CreatePrintJob", PrintingTarget = "LPT9", PrintingMode = "DIRECT", Base64PrintingContent = "eA==" });

        Assert.Equal("CreatePrintJob", reply.GetProperty("requestType").GetString());
        Assert.Equal("An error occurred: Cannot complete the operation, invalid printing target", reply.GetProperty("exceptionError").GetString());
    }

    [Fact]
    public async Task OpenCashDrawer_OnCom1_SendsTheControlCode()
    {
        JsonElement reply = default;
        // Only four bytes are read: 27, 112, 0 and 25 are 1B, 70, 00 and 19 in hex. The fifth
        // code, 250, is left unchecked.
        var bytes = await ReadCom1(4, async () => reply = await agent.Send(new { RequestType = "OpenCashDrawer", TargetMode = "LPTCOM", TargetName = "COM1", ControlCode = "27,112,0,25,250" }));

        Assert.Equal("Success", reply.GetProperty("agentReturnCode").GetString());
        Assert.Equal("1B700019", Convert.ToHexString(bytes));
    }

    [Fact]
    public async Task ForwardToTerminal_SendsTheDecodedMessage_AndReturnsTheTerminalsReply()
    {
        // The terminal answers 202 with the body APPROVED and reports the query it received. This
        // shows that the agent base64-decodes the message and sends it as the query string of its
        // request to the target.
        using var terminal = AgentFixture.Listen(out var url);
        var received = Task.Run(async () =>
        {
            var context = await terminal.GetContextAsync();
            context.Response.StatusCode = 202;
            await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes("APPROVED"));
            context.Response.Close();
            return context.Request.Url!.Query;
        });

        var reply = await agent.Send(new { RequestType = "ForwardToTerminal", Target = url + "terminal", Message = Convert.ToBase64String(Encoding.UTF8.GetBytes("amount=100&ref=7")) });

        Assert.Equal(202, reply.GetProperty("code").GetInt32());
        Assert.Equal("APPROVED", reply.GetProperty("message").GetString());
        Assert.Equal("?amount=100&ref=7", await received);
    }

    /// <summary>
    /// Neither the target nor its error text needs a terminal to be running. The second case's
    /// error names the address it tried.
    /// </summary>
    [Theory]
    [InlineData("not a uri", "Cannot complete the operation, invalid terminal URI")]
    [InlineData("http://localhost:1/terminal", "Card terminal request to address http://localhost:1/terminal failed.")]
    public async Task ForwardToTerminal_ToABadTarget_RepliesTheError(string target, string error)
    {
        var reply = await agent.Send(new { RequestType = "ForwardToTerminal", Target = target, Message = "aGk=" });

        Assert.Equal("ForwardToTerminal", reply.GetProperty("requestType").GetString());
        Assert.Equal("An error occurred: " + error, reply.GetProperty("exceptionError").GetString());
    }

    /// <summary>
    /// Links a socat pty as COM1 in the current folder and reads what the action writes to it.
    /// </summary>
    private static async Task<byte[]> ReadCom1(int count, Func<Task> action)
    {
        // A COM1 link left over from an earlier run would make the wait below end at once.
        File.Delete("COM1");
        // -u copies one way only, from the pty to stdout. raw and echo=0 pass the bytes through
        // unchanged, which the exact text comparisons depend on, newlines included.
        using var socat = Process.Start(new ProcessStartInfo("socat", "-u PTY,link=COM1,raw,echo=0 STDOUT") { RedirectStandardOutput = true })!;
        try
        {
            // socat creates the link only once the pty exists, so the action waits for it.
            while (!File.Exists("COM1"))
            {
                await Task.Delay(50);
            }
            await action();
            var bytes = new byte[count];
            // Fails after 10 seconds if fewer than count bytes arrive.
            await socat.StandardOutput.BaseStream.ReadExactlyAsync(bytes).AsTask().WaitAsync(TimeSpan.FromSeconds(10));
            return bytes;
        }
        finally
        {
            // Kills socat even when the action or the read fails, so that COM1 is freed for the
            // next call.
            socat.Kill();
        }
    }

    private static async Task<HttpStatusCode> ConnectStatus(int port, string path)
    {
        using var socket = new ClientWebSocket();
        // This is needed for HttpStatusCode to hold the refused handshake's status. The connect
        // itself must throw.
        socket.Options.CollectHttpResponseDetails = true;
        await Assert.ThrowsAsync<WebSocketException>(() => socket.ConnectAsync(new Uri($"ws://localhost:{port}/{path}"), CancellationToken.None));
        return socket.HttpStatusCode;
    }
}
