/*
 * Reply to OpenCashDrawer: "Success" once the control code is sent.
 */
using SolrirexAgent.Models.Enums;

namespace SolrirexAgent.Models;

public class CashDrawerOpened
{
    public AgentReturnCode AgentReturnCode { get; init; }
}
