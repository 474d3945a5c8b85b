/*
 * Picks the cash drawer implementation from the action's target mode. Port targets also get the
 * control code, file targets get only the target name, and any other mode throws
 * NotImplementedException.
 */
using SolrirexAgent.Models;

namespace ZenroVan.DataAccess.CashDrawer;

public class CashDrawerFactory : ICashDrawerFactory
{
    public ICashDrawer GetCashDrawer(CashDrawerAction cashDrawerAction)
    {
        return cashDrawerAction.TargetMode switch
        {
            TargetMode.LPTCOM => new PortCashDrawer(cashDrawerAction.TargetName, cashDrawerAction.ControlCode),
            TargetMode.FILE => new FileCashDrawer(cashDrawerAction.TargetName),
            _ => throw new NotImplementedException("Cash Drawer Action not supported")
        };
    }
}
