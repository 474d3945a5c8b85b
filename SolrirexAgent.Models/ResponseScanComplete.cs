/*
 * Reply carrying a return code, the request type and error text; ResponseException fills all
 * three.
 */
using SolrirexAgent.Models.Enums;

namespace SolrirexAgent.Models;

public class ResponseScanComplete
{
    public AgentReturnCode AgentReturnCode { get; init; }
    public AgentRequestType RequestType { get; init; }
    public string ExceptionError { get; init; } = string.Empty;
}
