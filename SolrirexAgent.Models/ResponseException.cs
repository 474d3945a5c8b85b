using SolrirexAgent.Models.Enums;

namespace SolrirexAgent.Models;

/// <summary>
/// The error reply to a request, carrying the request's type and the error text.
/// </summary>
public class ResponseException : ResponseScanComplete
{
    public ResponseException(string message, AgentRequestType requestType)
    {
        AgentReturnCode = AgentReturnCode.Exception;
        RequestType = requestType;
        ExceptionError = message;
    }
}
