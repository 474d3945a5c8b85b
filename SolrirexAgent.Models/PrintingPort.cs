/*
 * A port a job can target, such as COM1.
 */
namespace SolrirexAgent.Models;

public class PrintingPort
{
    public string Name { get; init; } = string.Empty;
}
