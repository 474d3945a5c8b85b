/*
 * A printer or port: its target name and the print modes it accepts.
 */
namespace SolrirexAgent.Models;

public class PrintingDevice
{
    public string Name { get; init; } = string.Empty;
    public string PrintingTarget { get; init; } = string.Empty;
    public List<PrintingMode> SupportedModes { get; init; } = [];
}
