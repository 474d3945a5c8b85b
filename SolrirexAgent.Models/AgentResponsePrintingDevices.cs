/*
 * Reply to GetPrinters: installed printers first, then the ports last.
 */
namespace SolrirexAgent.Models;

public class AgentResponsePrintingDevices
{
    public IEnumerable<PrintingDevice> PrintingDevices { get; init; } = [];
}
