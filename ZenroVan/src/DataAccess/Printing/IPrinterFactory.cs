/*
 * Declares the factory that chooses a printer implementation for a printing job.
 */
using SolrirexAgent.Models;

namespace ZenroVan.DataAccess.Printing;

public interface IPrinterFactory
{
    public IPrinter GetPrinter(PrintingJob printingJob);
}
