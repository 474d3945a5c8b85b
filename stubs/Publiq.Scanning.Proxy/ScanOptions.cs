// Stand-in for the scanning library: the options of one scan.
namespace Publiq.Scanning.Proxy.Scan;

public enum PaperSource
{
    Flatbed,
    Adf,
    Duplex
}

public enum BitDepth
{
    Color,
    Grayscale,
    BlackAndWhite
}

public class ScanOptions
{
    public PaperSource PaperSource { get; set; }
    public BitDepth BitDepth { get; set; }
    public bool UseNativeUI { get; set; }
    public ScanDevice? Device { get; set; }
}

public class ScanDevice(string id, string name)
{
    public string ID { get; } = id;
    public string Name { get; } = name;
}
