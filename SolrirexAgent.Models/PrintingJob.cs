/*
 * A CreatePrintJob request: target name, mode, and base64 content.
 */
namespace SolrirexAgent.Models;

public class PrintingJob
{
    public string PrintingTarget { get; init; } = string.Empty;
    public PrintingMode PrintingMode { get; init; }
    public string Base64PrintingContent { get; init; } = string.Empty;
}
