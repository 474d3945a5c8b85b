namespace SolrirexAgent.Models;

public class CashDrawerAction
{
    public TargetMode TargetMode { get; init; }
    public string TargetName { get; init; } = string.Empty;

    /// <summary>
    /// Comma-separated decimal codes; the service rewrites it as the characters to send.
    /// </summary>
    public string ControlCode { get; set; } = string.Empty;
}
