/*
 * Calls the services the jobs rely on directly, with real data access classes, and checks the
 * exception type and message for each input they refuse. NoFiles makes every command file look
 * missing, so the FILE case fails on its target.
 */
using SolrirexAgent.Models;
using ZenroVan.DataAccess.CashDrawer;
using ZenroVan.DataAccess.CashDrawer.Utils;
using ZenroVan.DataAccess.PayPad;
using ZenroVan.DataAccess.Printing;
using ZenroVan.DataAccess.Station;
using ZenroVan.Exceptions;
using ZenroVan.Services;

namespace Solrirex.Agent.Tests;

/// <summary>
/// The checks that the jobs rest on, through the services as the agent registers them.
/// </summary>
public class RuleTests
{
    private class NoFiles : IFileDataAccess
    {
        /// <summary>
        /// Every file is reported missing.
        /// </summary>
        public bool FileExist(string fileName) => false;
    }

    /// <summary>
    /// PRN1 and the empty name are not ports. A port with an empty code fails on the code, "x,300"
    /// fails on its format, and with NoFiles a FILE target fails.
    /// </summary>
    [Theory]
    [InlineData(TargetMode.LPTCOM, "PRN1", "27,112", "invalid port")]
    [InlineData(TargetMode.LPTCOM, "", "27,112", "invalid port")]
    [InlineData(TargetMode.LPTCOM, "COM1", "", "invalid control code")]
    [InlineData(TargetMode.LPTCOM, "LPT1", "x,300", "invalid control code format")]
    [InlineData(TargetMode.FILE, "drawer.bat", "", "invalid target")]
    public void CashDrawerService_RefusesABadAction(TargetMode mode, string target, string code, string error)
    {
        var service = new CashDrawerService(new CashDrawerFactory(), new NoFiles());

        var ex = Assert.Throws<InvalidArgumentServiceException>(() => service.ExecuteCashDrawerAction(new CashDrawerAction { TargetMode = mode, TargetName = target, ControlCode = code }));
        Assert.Equal("Cannot complete the operation, " + error, ex.Message);
    }

    [Fact]
    public void PrintingService_RefusesAnUnknownTargetAndAModeTheTargetLacks()
    {
        var service = new PrintingService(new WorkStationStore(), new PrinterFactory());

        // LPT3 is not a listed port, so it is reported missing rather than invalid.
        Assert.Throws<InexistentItemServiceException>(() => service.CreatePrintingJob(new PrintingJob { PrintingTarget = "LPT3", PrintingMode = PrintingMode.DIRECT }));
        // COM2 exists, but ports support only DIRECT and DOS.
        var ex = Assert.Throws<InvalidArgumentServiceException>(() => service.CreatePrintingJob(new PrintingJob { PrintingTarget = "COM2", PrintingMode = PrintingMode.WINDOWS }));
        Assert.Equal("Cannot complete the operation, invalid printing mode", ex.Message);
    }

    /// <summary>
    /// An unparseable URI fails first. A valid URI with an empty or non-base64 message fails on the
    /// message, and that text starts with a capital I.
    /// </summary>
    [Theory]
    [InlineData("not a uri", "aGk=", "invalid terminal URI")]
    [InlineData("http://localhost/terminal", "", "Invalid message format")]
    [InlineData("http://localhost/terminal", "not base64!", "Invalid message format")]
    public async Task TerminalService_RefusesABadTargetOrMessage(string target, string message, string error)
    {
        var service = new TerminalService(new PaypadClient(new HttpClient()));

        var ex = await Assert.ThrowsAsync<InvalidArgumentServiceException>(() => service.ForwardToTerminal(target, message));
        Assert.Equal("Cannot complete the operation, " + error, ex.Message);
    }

    [Fact]
    public void CashDrawerHelper_KeepsCommandFilesInsideTheBaseFolder()
    {
        Assert.EndsWith("drawer.bat", CashDrawerHelper.GetFullFileNameFileCashDrawer("drawer.bat"));
        // A path that climbs out of the base folder throws instead of being resolved.
        Assert.Throws<ArgumentException>(() => CashDrawerHelper.GetFullFileNameFileCashDrawer("../../drawer.bat"));
    }
}
