namespace SolrirexAgent.Models;

/// <summary>
/// One scanned page as a base64 data URL, with its size and resolution.
/// </summary>
public class TwainData
{
    public string Base64String { get; init; } = string.Empty;
    public string ImageType { get; init; } = string.Empty;
    public int ImageSize { get; init; }
    public int ImageHeight { get; init; }
    public int ImageWidth { get; init; }
    public float ResolutionX { get; init; }
    public float ResolutionY { get; init; }
}
