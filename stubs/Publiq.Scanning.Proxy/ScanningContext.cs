// Stand-in for the scanning library: holds nothing, since folders need no driver.
using Publiq.Scanning.Proxy.Images.Gdi;

namespace Publiq.Scanning.Proxy.Scan;

public class ScanningContext : IDisposable
{
    public ScanningContext(GdiImageContext imageContext)
    {
    }

    /// <summary>
    /// No 32-bit driver worker is needed to read folders.
    /// </summary>
    public void SetUpWin32Worker()
    {
    }

    public void Dispose()
    {
    }
}
