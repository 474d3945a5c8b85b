/*
 * Declares asynchronous scanning: listing devices, and scanning either with an image callback or
 * into one returned response.
 */
using Publiq.Scanning.Proxy.Images;
using SolrirexAgent.Models;

namespace ZenroVan.Services;

public interface IScanService
{
    public Task<AgentResponseDevices> GetDevices();

    public Task ScanDocuments(ScanRequest scanRequest, Action<ProcessedImage> handleImage);

    public Task<AgentResponseScan> ScanDocuments(ScanRequest scanRequest);
}
