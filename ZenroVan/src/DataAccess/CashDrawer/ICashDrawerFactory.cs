/*
 * Declares the factory that picks a cash drawer implementation for a given action.
 */
using SolrirexAgent.Models;

namespace ZenroVan.DataAccess.CashDrawer;

public interface ICashDrawerFactory
{
    public ICashDrawer GetCashDrawer(CashDrawerAction cashDrawerAction);
}
