/*
 * Declares printing a string of text on one target.
 */
using SolrirexAgent.Models;

namespace ZenroVan.DataAccess.Printing;

public interface IPrinter
{
    public void Print(string textToPrint);
}
