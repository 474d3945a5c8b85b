/*
 * Wraps a scanning controller to list scanner devices and run scans. The logger-only constructor
 * builds its own ScanningContext with GDI images and a Win32 worker, and owns it for disposal. The
 * other constructor takes an injected controller and leaves the context null, so Dispose then has
 * nothing to release. A scan finds the requested device by ID and streams images to a callback
 * that must finish with each image before it is disposed; the response overload turns each image
 * into a JPEG data URI. Every public method logs an exception and rethrows it unchanged.
 */
using Microsoft.Extensions.Logging;
using Publiq.Scanning.Proxy.Images.Gdi;
using Publiq.Scanning.Proxy.Scan;
using SolrirexAgent.Models;
using System.IO;
using System.Threading.Tasks;

namespace ZenroVan.Services
{
    public class ScanService : IScanService, IDisposable
    {
        private bool _disposed;
        private readonly ScanningContext _scanningContext;
        private readonly IScanController _scanController;
        private readonly ILogger<ScanService> _logger;

        public ScanService(ILogger<ScanService> logger)
        {
            ArgumentNullException.ThrowIfNull(logger);
            _logger = logger;

            try
            {
                _scanningContext = new ScanningContext(new GdiImageContext());
                _scanningContext.SetUpWin32Worker();
                _scanController = new ScanController(_scanningContext);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "An unhandled exception has occurred");
                // The bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        public ScanService(ILogger<ScanService> logger, IScanController scanController)
        {
            ArgumentNullException.ThrowIfNull(logger);
            ArgumentNullException.ThrowIfNull(scanController);
            _logger = logger;
            _scanController = scanController;
        }

        public async Task<AgentResponseDevices> GetDevices()
        {
            try
            {
                var twainResponse = new AgentResponseDevices();

                // Each device becomes a ScanDevice with its ID and name; an empty device list
                // yields an empty response.
                var devs = await _scanController.GetDeviceList();
                foreach (var device in devs)
                {
                    twainResponse.TwainDevices.Add(new SolrirexAgent.Models.ScanDevice {Id = device.ID, Name = device.Name});
                }

                return twainResponse;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "An unhandled exception has occurred");
                throw;
            }
        }

        public async Task ScanDocuments(ScanRequest scanRequest, System.Action<Publiq.Scanning.Proxy.Images.ProcessedImage> handleImage)
        {
            try
            {
                if (scanRequest == null)
                {
                    throw new Exception("ScanRequest is null");
                }
                else
                {
                    // Duplex takes precedence over AutoFeed, so Duplex=true with AutoFeed=true
                    // scans duplex. With neither set, the default PaperSource of a fresh
                    // ScanOptions is kept.
                    var scanOptions = new ScanOptions()
                    {
                        PaperSource = scanRequest.Duplex ? PaperSource.Duplex : scanRequest.AutoFeed ? PaperSource.Adf : new ScanOptions().PaperSource,
                        BitDepth = scanRequest.PixelType,
                        UseNativeUI = scanRequest.ShowUI,
                    };

                    // The device list is queried on every scan and matched by exact ID; no match
                    // throws before scanning starts.
                    var devs = await _scanController.GetDeviceList();

                    scanOptions.Device = devs.FirstOrDefault(dev => dev.ID == scanRequest.DeviceId);

                    if (scanOptions.Device == null)
                    {
                        throw new Exception("no devices found");
                    }

                    await foreach (var image in _scanController.Scan(scanOptions))
                    {
                        handleImage(image);
                        // The image is disposed as soon as the callback returns, so a callback
                        // must copy or render what it needs instead of keeping the image.
                        image.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "An unhandled exception has occurred");
                throw;
            }
        }

        public async Task<AgentResponseScan> ScanDocuments(ScanRequest scanRequest)
        {
            try
            {
                var result = new AgentResponseScan();

                await ScanDocuments(scanRequest, image =>
                {
                    // Each page is rendered to a bitmap and saved as JPEG at quality 25, which
                    // gives up image detail for a smaller Base64 payload.
                    using var bitmap = image.RenderToBitmap();

                    var encoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
                    encoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 25L);

                    using var stream = new MemoryStream();
                    bitmap.Save(stream, GetEncoderInfo("image/jpeg"), encoderParameters);
                    
                    byte[] imageBytes = stream.ToArray();

                    // Base64String carries a full data URI prefix, while ImageSize is the raw JPEG
                    // byte count before Base64 encoding; a 3,000-byte image becomes a
                    // 4,000-character Base64 body.
                    var twainData = new TwainData
                    {
                        Base64String = $"data:image/jpeg;base64,{Convert.ToBase64String(imageBytes)}",
                        ImageType = "jpeg", 
                        ImageSize = imageBytes.Length,
                        ImageHeight = bitmap.Height,
                        ImageWidth = bitmap.Width,
                        ResolutionX = bitmap.HorizontalResolution,
                        ResolutionY = bitmap.VerticalResolution,
                    };

                    result.ScannedDocuments.Add(twainData);
                });

                // TwainData repeats the first page, or is null when the scan produced no pages.
                result.TwainData = result.ScannedDocuments.Count > 0 ? result.ScannedDocuments[0] : null;

                return result;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "An unhandled exception has occurred during ScanDocuments");
                throw;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes a second call return immediately.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _scanningContext?.Dispose();
            }

            _disposed = true;
        }

        /// <summary>
        /// Searches the installed GDI+ encoders one by one for an exact MIME type match, and throws
        /// if none matches.
        /// </summary>
        static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            var encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            
            for (int i = 0; i < encoders.Length; ++i)
                if (encoders[i].MimeType == mimeType)
                    return encoders[i];

            throw new Exception("Image encoder not found");
        }
    }
}
