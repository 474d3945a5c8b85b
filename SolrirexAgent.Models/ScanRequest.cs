/*
 * A ScanImage request, where DeviceId is an Id from the Scanner listing.
 */
using Publiq.Scanning.Proxy.Scan;

namespace SolrirexAgent.Models;

public class ScanRequest
{
    public string DeviceId { get; init; } = string.Empty;
    public bool Duplex { get; init; }
    public bool AutoFeed { get; init; }
    public BitDepth PixelType { get; init; }
    public bool ShowUI { get; init; }
}
