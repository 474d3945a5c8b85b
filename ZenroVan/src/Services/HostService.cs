/*
 * Exposes host details by delegating to the workstation store, which supplies the machine name;
 * the service keeps no state of its own.
 */
using SolrirexAgent.Models;
using ZenroVan.DataAccess.Station;

namespace ZenroVan.Services
{
    public class HostService : IHostService
    {
        private readonly IWorkStationStore _workStationStore;

        public HostService(IWorkStationStore workStationStore)
        {
            _workStationStore = workStationStore ?? throw new ArgumentNullException(nameof(workStationStore));
        }

        public HostInformation GetHostInformation()
            => _workStationStore.GetHostInformation();
    }
}
