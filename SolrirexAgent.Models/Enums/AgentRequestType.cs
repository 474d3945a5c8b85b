/*
 * Every kind of request a WebSocket message can name, written as its name, for example
 * "GetPrinters", through the string enum converter.
 */
using System.Text.Json.Serialization;

namespace SolrirexAgent.Models.Enums;

[JsonConverter(typeof(JsonStringEnumConverter<AgentRequestType>))]
public enum AgentRequestType
{
    Scanner,
    ScanImage,
    HostInformation,
    OpenCashDrawer,
    GetPrinters,
    GetPrinterPorts,
    GetPrintModes,
    CreatePrintJob,
    ForwardToTerminal,
    GenericError
}
