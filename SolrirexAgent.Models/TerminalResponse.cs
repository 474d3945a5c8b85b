namespace SolrirexAgent.Models;

/// <summary>
/// The payment terminal's HTTP status code and body.
/// </summary>
public class TerminalResponse
{
    public int ResponseCode { get; init; }
    public string Message { get; init; } = string.Empty;
}
