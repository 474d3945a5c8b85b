/*
 * Declares reading information about the host.
 */
using SolrirexAgent.Models;

namespace ZenroVan.Services;

public interface IHostService
{
    HostInformation GetHostInformation();
}
