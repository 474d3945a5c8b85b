/*
 * Declares reads of the host's information and its printing devices.
 */
using SolrirexAgent.Models;

namespace ZenroVan.DataAccess.Station;

public interface IWorkStationStore
{
    HostInformation GetHostInformation();
    IEnumerable<PrintingDevice> GetPrintingDevices();
}
