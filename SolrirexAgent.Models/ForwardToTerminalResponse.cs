/*
 * Reply to ForwardToTerminal: the terminal's HTTP status and body.
 */
namespace SolrirexAgent.Models;

public class ForwardToTerminalResponse
{
    public int Code { get; init; }
    public string Message { get; init; } = string.Empty;
}
