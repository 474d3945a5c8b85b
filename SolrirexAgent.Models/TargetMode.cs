using System.Text.Json.Serialization;

namespace SolrirexAgent.Models;

/// <summary>
/// Whether a cash drawer opens through a COM or LPT port or through a command file.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<TargetMode>))]
public enum TargetMode
{
    LPTCOM,
    FILE
}
