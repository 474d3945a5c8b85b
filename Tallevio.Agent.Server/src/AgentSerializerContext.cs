#nullable enable

namespace Tallevio.Agent.Server;

using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using Tallevio.Agent.Server.Models;
using Tallevio.Agent.Server.Providers;
using SolrirexAgent.Models;
using SolrirexAgent.Models.Enums;

[JsonSourceGenerationOptions(
    WriteIndented = true,
    PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase,
    PropertyNameCaseInsensitive = true)]

[JsonSerializable(typeof(AgentResponseDevices))]
[JsonSerializable(typeof(AgentResponseScan))]
[JsonSerializable(typeof(ResponseScanComplete))]
[JsonSerializable(typeof(HostInformation))]
[JsonSerializable(typeof(CashDrawerOpened))]
[JsonSerializable(typeof(AgentResponsePrintingDevices))]
[JsonSerializable(typeof(AgentResponsePrintingModes))]
[JsonSerializable(typeof(AgentResponsePrintingPorts))]
[JsonSerializable(typeof(PrintingJobCreated))]
[JsonSerializable(typeof(ForwardToTerminalResponse))]
[JsonSerializable(typeof(Secrets))]
[JsonSerializable(typeof(ResponseException))]
[JsonSerializable(typeof(ApiResponse))]

[JsonSerializable(typeof(ScanDevice))]
[JsonSerializable(typeof(TwainData))]
[JsonSerializable(typeof(PrintingDevice))]
[JsonSerializable(typeof(PrintingPort))]

[JsonSerializable(typeof(bool))]
[JsonSerializable(typeof(int))]
[JsonSerializable(typeof(string))]

[JsonSerializable(typeof(AgentRequestType))]
[JsonSerializable(typeof(AgentReturnCode))]
internal partial class AgentSerializerContext : JsonSerializerContext
{
}
