/*
 * Lists printing destinations and sends out print jobs. The device list merges the printers
 * installed in Windows, which accept WINDOWS and RAW, with six fixed port names, LPT1-LPT2 and
 * COM1-COM4, which accept DIRECT and DOS. A job is checked against that list by target and mode.
 * Its Base64 content is then decoded as UTF-8 text and handed to the printer the factory picks for
 * the job.
 */
using SolrirexAgent.Models;
using ZenroVan.DataAccess.Printing;
using ZenroVan.DataAccess.Station;
using ZenroVan.Constants;
using ZenroVan.Exceptions;

namespace ZenroVan.Services
{
    public class PrintingService : IPrintingService
    {
        private readonly IWorkStationStore _workStationStore;
        private readonly IPrinterFactory _printerFactory;

        public PrintingService(IWorkStationStore workStationStore, IPrinterFactory printerFactory)
        {
            _workStationStore = workStationStore ?? throw new ArgumentNullException(nameof(workStationStore));
            _printerFactory = printerFactory ?? throw new ArgumentNullException(nameof(printerFactory));
        }

        public void CreatePrintingJob(PrintingJob printingJob)
        {
            if (printingJob == null)
            {
                throw new InvalidArgumentServiceException(ErrorMessages.InvalidPrintingRequestPayload);
            }

            // The map is rebuilt for every job, so it reflects the printers installed at that
            // moment. Two devices with the same target would make ToDictionary throw
            // ArgumentException.
            var printerMap = GetPrintingDevices().ToDictionary(k => k.PrintingTarget, v => v);
            if (printerMap.ContainsKey(printingJob.PrintingTarget) == false)
            {
                throw new InexistentItemServiceException(ErrorMessages.InvalidPrintingTargetMessage);
            }

            // For example, a job for COM1 in RAW mode finds the target but fails here, since ports
            // only list DIRECT and DOS.
            if (printerMap[printingJob.PrintingTarget].SupportedModes.Contains(printingJob.PrintingMode) == false)
            {
                throw new InvalidArgumentServiceException(ErrorMessages.InvalidPrintingModeMessage);
            }

            // Malformed Base64 throws FormatException, which this method does not catch.
            var bufferContent = Convert.FromBase64String(printingJob.Base64PrintingContent);
            var printableContent = System.Text.Encoding.UTF8.GetString(bufferContent);
            _printerFactory.GetPrinter(printingJob).Print(printableContent);
        }

        public IEnumerable<PrintingDevice> GetPrintingDevices()
        {
            var printers = _workStationStore.GetPrintingDevices().ToList();
            printers.AddRange(GetPrintingPorts().Select(p =>
                new PrintingDevice
                {
                    Name = p.Name,
                    PrintingTarget = p.Name,
                    SupportedModes = new List<PrintingMode>
                    {
                        PrintingMode.DIRECT,
                        PrintingMode.DOS
                    }
                }));

            return printers;
        }

        /// <summary>
        /// Returns every PrintingMode name, whether or not any device supports it.
        /// </summary>
        public string[] GetPrintingModes() => Enum.GetNames(typeof(PrintingMode));
        public IEnumerable<PrintingPort> GetPrintingPorts() =>
            new List<PrintingPort>()
            {
                new PrintingPort { Name = "LPT1" },
                new PrintingPort { Name = "LPT2" },
                new PrintingPort { Name = "COM1" },
                new PrintingPort { Name = "COM2" },
                new PrintingPort { Name = "COM3" },
                new PrintingPort { Name = "COM4" },
            };
    }
}
