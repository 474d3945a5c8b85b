/*
 * Sends text to a named printer as raw bytes through the Windows spooler.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using ZenroVan.DataAccess.Printing.Utils;

namespace ZenroVan.DataAccess.Printing;

internal class RawPrinter : IPrinter
{
    [ExcludeFromCodeCoverage(Justification = "Actual printing")]
    public RawPrinter(string printingDeviceName)
    {
        this.printingDeviceName = printingDeviceName;
    }

    [ExcludeFromCodeCoverage(Justification = "Actual printing")]
    public void Print(string textToPrint)
    {
        var unmanagedBytes = Marshal.StringToCoTaskMemAnsi(textToPrint);
        // The character count is passed as the byte count, so the ANSI buffer's terminating zero
        // is not sent.
        var sent = RawPrinterHelper.SendBytesToPrinter(printingDeviceName, unmanagedBytes, textToPrint.Length);
        Marshal.FreeCoTaskMem(unmanagedBytes);
        // The unmanaged buffer is already freed by the time a failed send throws IOException.
        if (!sent)
        {
            throw new IOException($"Printing to printer {printingDeviceName} failed.");
        }
    }

    private readonly string printingDeviceName;
}
