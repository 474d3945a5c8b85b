/*
 * Prints text through the Windows printing system on a named printer in 12-point Courier New.
 * Print stores the text in a field and starts the document. The PrintPage handler then draws the
 * remaining text for each page and cuts off what fit. That field is therefore shared state, and
 * Print must set it before printing starts.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Printing;

namespace ZenroVan.DataAccess.Printing;

internal class WindowsPrinter : IPrinter
{
    private static readonly Font DefaultFont = new("Courier New", 12);
    private readonly PrintDocument printDocument;
    private string _textToPrint = string.Empty;

    [ExcludeFromCodeCoverage(Justification = "Actual printing")]
    public WindowsPrinter(string printerName)
    {
        printDocument = new PrintDocument();
        printDocument.PrinterSettings.PrinterName = printerName;
        printDocument.PrintPage += PrintPage;
    }

    [ExcludeFromCodeCoverage(Justification = "Actual printing")]
    public void Print(string textToPrint)
    {
        _textToPrint = textToPrint;
        printDocument.Print();
    }

    private void PrintPage(object senderObject, PrintPageEventArgs args)
    {
        if (args.Graphics == null)
        {
            return;
        }

        _ = args.Graphics.MeasureString(
            _textToPrint,
            DefaultFont,
            args.PageBounds.Size,
            StringFormat.GenericDefault,
            out int charactersFitted,
            out _);

        args.Graphics.DrawString(
            _textToPrint,
            DefaultFont,
            Brushes.Black,
            args.PageBounds,
            StringFormat.GenericDefault);
        // Example: with 5000 characters of which 3000 fit, the next page starts at character 3000
        // with 2000 left. When only whitespace remains, the job ends.
        _textToPrint = _textToPrint.Substring(charactersFitted);
        args.HasMorePages = _textToPrint.Length > 0 && !string.IsNullOrWhiteSpace(_textToPrint);
    }
}
