// Stand-in for the scanning library: images are rendered with System.Drawing.
namespace Publiq.Scanning.Proxy.Images.Gdi;

public class GdiImageContext
{
}
