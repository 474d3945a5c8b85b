/*
 * Reply to GetPrinterPorts: LPT1, LPT2, then COM1 to COM4.
 */
namespace SolrirexAgent.Models;

public class AgentResponsePrintingPorts
{
    public IEnumerable<PrintingPort> PrintingPorts { get; init; } = [];
}
