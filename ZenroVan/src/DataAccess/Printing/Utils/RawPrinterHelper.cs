/*
 * Wraps the Windows spooler calls in winspool.Drv to send a block of bytes to a named printer as
 * one RAW document of one page. SendBytesToPrinter opens the printer, starts a document and a
 * page, writes the bytes, and then ends the page and the document and closes the printer. The file
 * and string helpers only build an unmanaged buffer, pass it in and free it afterwards.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace ZenroVan.DataAccess.Printing.Utils;

internal class RawPrinterHelper
{
    // Structure and API declarions:
    [ExcludeFromCodeCoverage(Justification = "DTO")]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:Accessible fields should begin with upper-case letter", Justification = "SSI related DTO")]
    [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1025:Code should not contain multiple whitespace in a row", Justification = "SSI related DTO")]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1121:Use built-in type alias", Justification = "SSI related DTO")]
    [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1011:Closing square brackets should be spaced correctly", Justification = "SSI related DTO")]
    public class DOCINFOA
    {
        /// <summary>
        /// The fields are marshaled in declared order as ANSI string pointers to match the
        /// DOC_INFO_1 layout, so reordering them changes what the spooler reads.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string pDocName = string.Empty;

        [MarshalAs(UnmanagedType.LPStr)]
        public string pOutputFile = string.Empty;

        /// <summary>
        /// The value "RAW" tells the spooler to pass the bytes to the printer unchanged, without
        /// rendering by the driver.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string pDataType = string.Empty;
    }

    /// <summary>
    /// Binds to the ANSI OpenPrinterA. A pd of zero asks for default settings, and any handle it
    /// returns must be released with ClosePrinter.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1028:Code should not contain trailing whitespace", Justification = "SSI related DTO")]
    [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1000:Keywords should be spaced correctly", Justification = "SSI related DTO")]
    [DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] string szPrinter, out nint hPrinter, nint pd);

    /// <summary>
    /// SetLastError on these imports keeps the Win32 error code available to
    /// Marshal.GetLastWin32Error after a failed call.
    /// </summary>
    [ExcludeFromCodeCoverage(Justification = "DLL import")]
    [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool ClosePrinter(nint hPrinter);

    [ExcludeFromCodeCoverage(Justification = "DLL import")]
    [DllImport("winspool.Drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool StartDocPrinter(nint hPrinter, int level, [In] [MarshalAs(UnmanagedType.LPStruct)] DOCINFOA di);

    [ExcludeFromCodeCoverage(Justification = "DLL import")]
    [DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool EndDocPrinter(nint hPrinter);

    [ExcludeFromCodeCoverage(Justification = "DLL import")]
    [DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool StartPagePrinter(nint hPrinter);

    [ExcludeFromCodeCoverage(Justification = "DLL import")]
    [DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool EndPagePrinter(nint hPrinter);

    /// <summary>
    /// pBytes must point to at least dwCount readable bytes, and dwWritten reports how many of them
    /// the spooler accepted.
    /// </summary>
    [ExcludeFromCodeCoverage(Justification = "DLL import")]
    [DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern bool WritePrinter(nint hPrinter, nint pBytes, int dwCount, out int dwWritten);

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1204:Static elements should appear before instance elements", Justification = "Direct port")]
    public static bool SendBytesToPrinter(string szPrinterName, nint pBytes, int dwCount)
    {
        IntPtr hPrinter = new(0);
        DOCINFOA di = new()
        {
            pDocName = "document",
            pDataType = "RAW"
        };

        bool success = false;
        // Each stage runs only if the one before it succeeded, and every stage that started is
        // ended in reverse order. For example, if StartPagePrinter fails, EndDocPrinter and
        // ClosePrinter still run and false is returned.
        if (OpenPrinter(szPrinterName.Normalize(), out hPrinter, IntPtr.Zero))
        {
            // Level 1 tells the spooler that di is a DOC_INFO_1 structure.
            if (StartDocPrinter(hPrinter, 1, di))
            {
                if (StartPagePrinter(hPrinter))
                {
                    // The result is WritePrinter's return value alone, and the count of bytes
                    // written is discarded.
                    success = WritePrinter(hPrinter, pBytes, dwCount, out _);
                    EndPagePrinter(hPrinter);
                }

                EndDocPrinter(hPrinter);
            }

            ClosePrinter(hPrinter);
        }

        if (!success)
        {
            Marshal.GetLastWin32Error();
        }

        return success;
    }

    [ExcludeFromCodeCoverage(Justification = "Actual printing")]
    public static bool SendFileToPrinter(string szPrinterName, string szFileName)
    {
        // The whole file is read into memory, and Convert.ToInt32 throws for files over
        // int.MaxValue bytes.
        // The file is only read, and its stream and reader are closed when the method returns.
        using FileStream fileStream = new(szFileName, FileMode.Open, FileAccess.Read);
        using BinaryReader binaryReader = new(fileStream);
        // The file length gives both the number of bytes to read and the size of the unmanaged
        // buffer they are copied into.
        int dwCount = Convert.ToInt32(fileStream.Length);
        byte[] data = binaryReader.ReadBytes(dwCount);
        IntPtr pBytes = Marshal.AllocCoTaskMem(dwCount);
        Marshal.Copy(data, 0, pBytes, dwCount);
        // The copy into unmanaged memory is needed because SendBytesToPrinter takes a pointer, not
        // a managed array.
        bool result = SendBytesToPrinter(szPrinterName, pBytes, dwCount);
        Marshal.FreeCoTaskMem(pBytes);
        return result;
    }

    [ExcludeFromCodeCoverage(Justification = "Actual printing")]
    public static bool SendStringToPrinter(string szPrinterName, string szString)
    {
        // Length counts characters, and the ANSI buffer's terminating zero falls outside that
        // count. For example, "AB" sends two bytes although three are allocated.
        int dwCount = szString.Length;
        nint pBytes = Marshal.StringToCoTaskMemAnsi(szString);
        bool result = SendBytesToPrinter(szPrinterName, pBytes, dwCount);
        Marshal.FreeCoTaskMem(pBytes);
        return result;
    }
}
