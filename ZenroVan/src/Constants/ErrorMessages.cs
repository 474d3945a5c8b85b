/*
 * Holds the fixed texts of the error messages used when a printing job, a cash drawer action or a
 * terminal message is rejected. All of them are internal compile-time constants with no logic.
 */
using System.Diagnostics.CodeAnalysis;

namespace ZenroVan.Constants;

[ExcludeFromCodeCoverage(Justification = "Constants")]
internal static class ErrorMessages
{
    /// <summary>
    /// Every text begins with the same "Cannot complete the operation" wording, so changing that
    /// prefix means editing each constant.
    /// </summary>
    internal const string InvalidPrintingRequestPayload = "Cannot complete the operation, invalid printing job payload";
    internal const string InvalidPrintingTargetMessage = "Cannot complete the operation, invalid printing target";
    internal const string InvalidPrintingModeMessage = "Cannot complete the operation, invalid printing mode";

    internal const string InvalidCashDrawerRequestPayload =
        "Cannot complete the operation, invalid cash drawer action payload";

    internal const string InvalidCashDrawerPortMessage = "Cannot complete the operation, invalid port";

    internal const string InvalidCashDrawerControlCodeMessage =
        "Cannot complete the operation, invalid control code";

    internal const string InvalidCashDrawerControlCodeSchemaMessage =
        "Cannot complete the operation, invalid control code format";

    internal const string InvalidCashDrawerTargetMessage = "Cannot complete the operation, invalid target";

    internal const string InvalidTerminalUriErrorMessage = "Cannot complete the operation, invalid terminal URI";

    internal const string InvalidTerminalMessageErrorMessage =
        "Cannot complete the operation, Invalid message format";
}
