namespace ZenroVan.DataAccess.CashDrawer.Utils;

public static class CashDrawerHelper
{
    /// <summary>
    /// Turns a comma-separated list of decimal codes into characters, e.g. "27,112,0,25" gives
    /// chars 27, 112, 0 and 25.
    /// </summary>
    public static string ControlCodeToAscii(string controlCode)
    {
        var controlCodeAscii = string.Empty;
        controlCode.Split(",")
            .ToList()
            .ForEach(entry =>
            {
                // Entries that don't parse or fall outside 0 to 255 are skipped silently.
                if (int.TryParse(entry, out var entryInt) && entryInt is >= 0 and <= 255)
                {
                    controlCodeAscii += (char)entryInt;
                }
            });
        return controlCodeAscii;
    }

    public static bool ValueIsCOMPort(string value)
    {
        // Names shorter than three characters are no port.
        return value.Length >= 3 && string.Equals(value.Substring(0, 3), "COM", StringComparison.OrdinalIgnoreCase);
    }

    public static bool ValueIsLPTPort(string value)
    {
        return value.Length >= 3 && string.Equals(value.Substring(0, 3), "LPT", StringComparison.OrdinalIgnoreCase);
    }

    // Return the full filename
    public static string GetFullFileNameFileCashDrawer(string fileName)
    {
        // The trailing separator makes the prefix check below match whole folder names only.
        var baseFolder = Path.GetFullPath("C:\\ssi" + "\\");
        var fullFileName =
            Path.GetFullPath(string.Concat(baseFolder, fileName));

        // After normalisation, any ".." or rooted name that leaves the base folder fails this
        // check.
        if (!fullFileName.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
        {
            throw new ArgumentException("Invalid target name");
        }

        return fullFileName;
    }
}
