// Stand-in for the scanning library: one scanned page, read from an image file.
using System.Drawing;

namespace Publiq.Scanning.Proxy.Images;

public class ProcessedImage(string path) : IDisposable
{
    public Bitmap RenderToBitmap() => new(path);

    public void Dispose()
    {
    }
}
