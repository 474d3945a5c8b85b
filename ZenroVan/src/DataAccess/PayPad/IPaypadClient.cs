/*
 * Declares forwarding a message to a payment pad at a URI and returning its response.
 */
using SolrirexAgent.Models;

namespace ZenroVan.DataAccess.PayPad;

public interface IPaypadClient
{
    Task<TerminalResponse> ForwardToPaypad(string uri, string message);
}
