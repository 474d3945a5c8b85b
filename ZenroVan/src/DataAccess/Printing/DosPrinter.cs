/*
 * Prints text through a generated batch file that runs the DOS print command. Each call makes its
 * own randomly named folder under the temp path, writes the script and the receipt text there, and
 * runs the script hidden. The folder is removed only if the script ends within three seconds.
 * Separate folders keep concurrent jobs from overwriting each other's fixed file names.
 */
using System.Diagnostics;

namespace ZenroVan.DataAccess.Printing;

internal class DosPrinter : IPrinter
{
    private static readonly char[] CommandMetaCharacters = { '&', '|', '<', '>', '^', '"', '%', '\r', '\n' };

    private readonly string _printingPortName;

    public DosPrinter(string printingPortName)
    {
        _printingPortName = printingPortName;
    }

    public void Print(string textToPrint)
    {
        // The port name is pasted into a batch command line, where these characters would split,
        // redirect or quote the command, so they are refused before anything is written.
        if (_printingPortName != null && _printingPortName.IndexOfAny(CommandMetaCharacters) >= 0)
        {
            throw new ArgumentException("Invalid printing port name");
        }

        var folderName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folderName);

        var printFileName = Path.Combine(folderName, "printreceipt.bat");
        var receiptFilePath = Path.Combine(folderName, "receipt.dat");

        using var sw_print = File.CreateText(printFileName);
        // CD /D switches both drive and folder, so the print command can find receipt.dat by its
        // short name.
        sw_print.WriteLine("CD /D " + folderName);
        sw_print.WriteLine("print /D:" + _printingPortName + " receipt.dat");
        sw_print.Close();

        using var sw_receipt = File.CreateText(receiptFilePath);
        sw_receipt.Write(textToPrint);
        sw_receipt.Close();

        using var process = new Process
        {
            EnableRaisingEvents = true,
            StartInfo =
            {
                FileName = printFileName,
                UseShellExecute = false,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true
            }
        };
        process.Start();
        // The wait is capped at three seconds; the files are deleted only when printing has
        // finished by then, and otherwise left in their folder for the print command.
        if (!process.WaitForExit(3000))
        {
            return;
        }

        File.Delete(printFileName);
        File.Delete(receiptFilePath);
        Directory.Delete(folderName);
    }
}
