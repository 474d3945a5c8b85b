/*
 * Lets a ScanRequest be sent through MediatR, yielding an AgentResponseScan.
 */
using MediatR;
using SolrirexAgent.Models;

namespace Tallevio.Agent.Core.Proxy.Requests;

public class ScannerRequest : ScanRequest, IRequest<AgentResponseScan>
{
}
