/*
 * Checks for a file by exact, case-sensitive name among the files directly inside the c:\ssi
 * folder.
 */
namespace ZenroVan.DataAccess.CashDrawer;

public class FileDataAccess : IFileDataAccess
{
    public bool FileExist(string fileName)
    {
        DirectoryInfo d = new("c:\\ssi");

        var files = d.GetFiles().ToList();

        return files.Any(x => x.Name == fileName);
    }
}
