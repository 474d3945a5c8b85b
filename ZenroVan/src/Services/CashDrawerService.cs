/*
 * Validates a cash drawer request, then asks a drawer built by the factory to open. Port-mode
 * requests (TargetMode.LPTCOM) must name an LPT or COM port and carry a control code; that code is
 * converted to its ASCII form in place on the request before it reaches the factory. Every other
 * mode instead requires TargetName to be an existing file. A failed check throws
 * InvalidArgumentServiceException before any drawer is created.
 */
using SolrirexAgent.Models;
using ZenroVan.DataAccess.CashDrawer;
using ZenroVan.DataAccess.CashDrawer.Utils;
using ZenroVan.Constants;
using ZenroVan.Exceptions;

namespace ZenroVan.Services
{
    public class CashDrawerService : ICashDrawerService
    {
        private readonly ICashDrawerFactory _cashDrawerFactory;
        private readonly IFileDataAccess _fileService;

        public CashDrawerService(ICashDrawerFactory cashDrawerFactory, IFileDataAccess fileService)
        {
            _cashDrawerFactory = cashDrawerFactory ?? throw new ArgumentNullException(nameof(cashDrawerFactory));
            _fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
        }

        public void ExecuteCashDrawerAction(CashDrawerAction cashDrawerAction)
        {
            if (cashDrawerAction == null)
            {
                throw new InvalidArgumentServiceException(ErrorMessages.InvalidCashDrawerRequestPayload);
            }

            if (cashDrawerAction.TargetMode == TargetMode.LPTCOM)
            {
                if (CashDrawerHelper.ValueIsCOMPort(cashDrawerAction.TargetName) == false &&
                    CashDrawerHelper.ValueIsLPTPort(cashDrawerAction.TargetName) == false)
                {
                    throw new InvalidArgumentServiceException(ErrorMessages.InvalidCashDrawerPortMessage);
                }

                if (!string.IsNullOrEmpty(cashDrawerAction.ControlCode))
                {
                    // The converted code overwrites the caller's ControlCode, so the drawer built
                    // below receives the ASCII form, not the original text.
                    cashDrawerAction.ControlCode = ParseControlCodeToAscii(cashDrawerAction.ControlCode);
                }
                else throw new InvalidArgumentServiceException(ErrorMessages.InvalidCashDrawerControlCodeMessage);
            }
            else
            {
                // Non-port modes are only checked for file existence here; they need no control
                // code and none is converted.
                if (_fileService.FileExist(cashDrawerAction.TargetName) == false)
                    throw new InvalidArgumentServiceException(ErrorMessages.InvalidCashDrawerTargetMessage);
            }

            _cashDrawerFactory
                .GetCashDrawer(cashDrawerAction)
                .OpenCashDrawer();
        }

        private string ParseControlCodeToAscii(string controlCode)
        {
            var asciiValue = CashDrawerHelper.ControlCodeToAscii(controlCode);
            // A null or empty result from the helper is treated as an invalid control code and
            // rejected.
            if (string.IsNullOrEmpty(asciiValue))
            {
                throw new InvalidArgumentServiceException(ErrorMessages.InvalidCashDrawerControlCodeSchemaMessage);
            }

            return asciiValue;
        }
    }
}
