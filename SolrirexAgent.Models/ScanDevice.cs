/*
 * A listed scanner; ScanRequest.DeviceId must match its Id.
 */
namespace SolrirexAgent.Models;

public class ScanDevice
{
    public string Id { get; init; } = string.Empty;
    public string Name { get; init; } = string.Empty;
}
