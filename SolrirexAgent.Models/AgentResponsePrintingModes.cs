/*
 * Reply to GetPrintModes, listing the mode names in PrintingMode's order.
 */
namespace SolrirexAgent.Models;

public class AgentResponsePrintingModes
{
    public string[] Modes { get; init; } = [];
}
