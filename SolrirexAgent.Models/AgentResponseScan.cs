namespace SolrirexAgent.Models;

public class AgentResponseScan
{
    public List<TwainData> ScannedDocuments { get; init; } = [];

    /// <summary>
    /// The first page, or null when nothing was scanned.
    /// </summary>
    public TwainData? TwainData { get; set; }
}
