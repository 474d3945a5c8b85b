/*
 * Declares the printing operations: listing devices, ports and mode names, and submitting a
 * printing job.
 */
using System.Collections.Generic;
using SolrirexAgent.Models;

namespace ZenroVan.Services;

public interface IPrintingService
{
    IEnumerable<PrintingDevice> GetPrintingDevices();

    IEnumerable<PrintingPort> GetPrintingPorts();

    void CreatePrintingJob(PrintingJob printingJob);

    string[] GetPrintingModes();
}
