/*
 * Opens a cash drawer by running a program. The target name is resolved to a full path under the
 * C:\ssi base folder, which throws ArgumentException if the path leads outside it, and the program
 * then runs hidden without the shell.
 */
using System.Diagnostics;
using ZenroVan.DataAccess.CashDrawer.Utils;

namespace ZenroVan.DataAccess.CashDrawer;

internal class FileCashDrawer : ICashDrawer
{
    private readonly string _targetName;

    public FileCashDrawer(string targetName)
    {
        _targetName = targetName;
    }

    public void OpenCashDrawer()
    {
        var fullFileName = CashDrawerHelper.GetFullFileNameFileCashDrawer(_targetName);

        using var process = new Process
        {
            EnableRaisingEvents = true,
            StartInfo =
            {
                FileName = fullFileName,
                UseShellExecute = false,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true
            }
        };

        process.Start();
        // A process that is still running after three seconds is left running, and its exit code
        // is not read.
        process.WaitForExit(3000);
    }
}
