/*
 * Reply to a Scanner request, listing scanner devices as twainDevices.
 */
namespace SolrirexAgent.Models;

public class AgentResponseDevices
{
    public List<ScanDevice> TwainDevices { get; init; } = [];
}
