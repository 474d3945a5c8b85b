/*
 * Outcome of a request, serialized as "Success" or "Exception".
 */
using System.Text.Json.Serialization;

namespace SolrirexAgent.Models.Enums;

[JsonConverter(typeof(JsonStringEnumConverter<AgentReturnCode>))]
public enum AgentReturnCode
{
    Success,
    Exception
}
