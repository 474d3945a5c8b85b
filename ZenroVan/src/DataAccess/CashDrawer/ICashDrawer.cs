/*
 * Declares the one action every cash drawer implementation provides: opening the drawer.
 */
namespace ZenroVan.DataAccess.CashDrawer;

public interface ICashDrawer
{
    void OpenCashDrawer();
}
