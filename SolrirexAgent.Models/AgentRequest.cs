using System.Text.Json;
using SolrirexAgent.Models.Enums;

namespace SolrirexAgent.Models;

/// <summary>
/// A message received over the WebSocket; its type decides which request it is read as.
/// </summary>
public class AgentRequest
{
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web);

    public AgentRequestType RequestType { get; init; }

    /// <summary>
    /// Reads the first count bytes of the buffer as camelCase JSON, matching names case-insensitively.
    /// </summary>
    public static T FromBytes<T>(byte[] buffer, int count) =>
        JsonSerializer.Deserialize<T>(buffer.AsSpan(0, count), Options)!;
}
