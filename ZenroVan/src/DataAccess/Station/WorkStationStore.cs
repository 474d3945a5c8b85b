/*
 * Reports facts about the local machine: its host name from Environment.MachineName and the
 * printers installed in Windows. Each printer becomes a PrintingDevice whose name also serves as
 * its printing target and which accepts the WINDOWS and RAW modes.
 */
using SolrirexAgent.Models;
using System.Drawing.Printing;

namespace ZenroVan.DataAccess.Station
{
    public class WorkStationStore : IWorkStationStore
    {
        public HostInformation GetHostInformation() => new HostInformation { Name = Environment.MachineName };
        public IEnumerable<PrintingDevice> GetPrintingDevices()
        {
            var printers = new List<PrintingDevice>();
            // Each entry is turned into text, and a null entry becomes an empty name and target.
            foreach (var printer in PrinterSettings.InstalledPrinters)
            {
                printers.Add(new PrintingDevice
                {
                    Name = printer?.ToString() ?? string.Empty,
                    PrintingTarget = printer?.ToString() ?? string.Empty,
                    SupportedModes = new List<PrintingMode> { 
                        PrintingMode.WINDOWS, 
                        PrintingMode.RAW
                    }
                });
            }

            return printers;
        }
    }
}
