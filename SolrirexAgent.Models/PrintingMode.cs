using System.Text.Json.Serialization;

namespace SolrirexAgent.Models;

/// <summary>
/// How a job reaches the printer: installed printers take WINDOWS and RAW, ports DIRECT and DOS.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<PrintingMode>))]
public enum PrintingMode
{
    WINDOWS,
    RAW,
    DIRECT,
    DOS
}
