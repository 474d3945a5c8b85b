// Stand-in for the scanning library: each subfolder of the folder named by SCANNER_DIR is a
// scanner, and a scan yields the image files in it in name order.
using Publiq.Scanning.Proxy.Images;

namespace Publiq.Scanning.Proxy.Scan;

public interface IScanController
{
    Task<List<ScanDevice>> GetDeviceList();
    IAsyncEnumerable<ProcessedImage> Scan(ScanOptions options);
}

public class ScanController : IScanController
{
    private static readonly string[] ImageExtensions = [".bmp", ".gif", ".jpeg", ".jpg", ".png", ".tif", ".tiff"];

    public ScanController(ScanningContext scanningContext)
    {
    }

    private static string Folder => Environment.GetEnvironmentVariable("SCANNER_DIR") ?? string.Empty;

    public Task<List<ScanDevice>> GetDeviceList()
    {
        var devices = !Directory.Exists(Folder)
            ? []
            : Directory.GetDirectories(Folder).Order().Select(d => new ScanDevice(Path.GetFileName(d), Path.GetFileName(d))).ToList();
        return Task.FromResult(devices);
    }

    public async IAsyncEnumerable<ProcessedImage> Scan(ScanOptions options)
    {
        foreach (var file in Directory.GetFiles(Path.Combine(Folder, options.Device!.ID)).Order())
        {
            if (ImageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
            {
                yield return new ProcessedImage(file);
            }
        }
        await Task.CompletedTask;
    }
}
