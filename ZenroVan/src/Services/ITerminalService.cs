/*
 * Declares forwarding a message to a terminal target and returning the terminal's response.
 */
using SolrirexAgent.Models;

namespace ZenroVan.Services;

public interface ITerminalService
{
    Task<TerminalResponse> ForwardToTerminal(string target, string base64message);
}
