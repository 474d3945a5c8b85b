/*
 * Declares carrying out a cash drawer action.
 */
using SolrirexAgent.Models;

namespace ZenroVan.Services;

public interface ICashDrawerService
{
    void ExecuteCashDrawerAction(CashDrawerAction cashDrawerAction);
}
