/*
 * Maps a job's printing mode to the printer implementation for that mode and passes the job's
 * printing target as its device or port name. An unsupported mode throws NotImplementedException.
 */
using SolrirexAgent.Models;

namespace ZenroVan.DataAccess.Printing;

public class PrinterFactory : IPrinterFactory
{
    public IPrinter GetPrinter(PrintingJob printingJob)
    {
        return printingJob.PrintingMode switch
        {
            PrintingMode.WINDOWS => new WindowsPrinter(printingJob.PrintingTarget),
            PrintingMode.RAW => new RawPrinter(printingJob.PrintingTarget),
            PrintingMode.DIRECT => new DirectPrinter(printingJob.PrintingTarget),
            PrintingMode.DOS => new DosPrinter(printingJob.PrintingTarget),
            _ => throw new NotImplementedException("Printing mode not supported")
        };
    }
}
