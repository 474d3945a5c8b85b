/*
 * Forwards a message to a payment pad as the query string of an HTTP GET and returns the status
 * code and body text. Statuses that are not successes are returned as codes, not thrown.
 */
using SolrirexAgent.Models;

namespace ZenroVan.DataAccess.PayPad;

public class PaypadClient : IPaypadClient
{
    private readonly HttpClient _httpClient;

    public PaypadClient(HttpClient httpClient)
    {
        _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
    }

    public async Task<TerminalResponse> ForwardToPaypad(string uri, string message)
    {
        // Trailing slashes are trimmed before the question mark is added. For example, uri "pad/"
        // with message "a=1" becomes "pad?a=1".
        HttpResponseMessage response = await _httpClient.GetAsync(string.Concat(uri.TrimEnd('/'), '?', message));

        var terminalResponse = new TerminalResponse
        {
            ResponseCode = (int)response.StatusCode,
            Message = await response.Content.ReadAsStringAsync()
        };

        return terminalResponse;
    }
}
