/*
 * Declares a check of whether a file of the given name exists.
 */
namespace ZenroVan.DataAccess.CashDrawer;

public interface IFileDataAccess
{
    bool FileExist(string fileName);
}
