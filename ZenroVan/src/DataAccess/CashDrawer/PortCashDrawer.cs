/*
 * Opens a cash drawer wired to a serial or parallel port by writing the control code text to the
 * port named by the target. The first three letters of the name, compared without case, choose the
 * port type. Each port is opened, written once and closed within the call.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO.Ports;
using ZenroVan.DataAccess.CashDrawer.Utils;
using ZenroVan.DataAccess.Utils;

namespace ZenroVan.DataAccess.CashDrawer;

internal class PortCashDrawer : ICashDrawer
{
    public PortCashDrawer(string targetName, string controlCode)
    {
        _targetName = targetName;
        _controlCode = controlCode;
    }

    private readonly string _targetName;
    private readonly string _controlCode;

    public void OpenCashDrawer()
    {
        // A name cannot start with both COM and LPT, so at most one branch runs. Any other name
        // does nothing and raises no error.
        if (CashDrawerHelper.ValueIsCOMPort(_targetName))
        {
            OpenCOMPort();
        }

        if (CashDrawerHelper.ValueIsLPTPort(this._targetName))
        {
            this.OpenLPTPort();
        }
    }

    [ExcludeFromCodeCoverage(Justification = "DLL import")]
    private void OpenCOMPort()
    {
        using var comPort = new SerialPort(this._targetName);
        comPort.Open();
        comPort.Write(_controlCode);
        comPort.Close();
        comPort.Dispose();
    }

    [ExcludeFromCodeCoverage(Justification = "DLL import")]
    private void OpenLPTPort()
    {
        using var lptPort = new ParallelPort(_targetName);
        lptPort.Open();
        lptPort.Write(_controlCode);
        lptPort.Close();
        lptPort.Dispose();
    }
}
