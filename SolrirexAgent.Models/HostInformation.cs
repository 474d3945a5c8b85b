/*
 * Reply to HostInformation: the machine name and the agent version.
 */
namespace SolrirexAgent.Models;

public class HostInformation
{
    public string Name { get; init; } = string.Empty;
    public string Version { get; set; } = string.Empty;
}
