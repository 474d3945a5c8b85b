/*
 * Agent request without fields that MediatR answers with scanner devices.
 */
using MediatR;
using SolrirexAgent.Models;

namespace Tallevio.Agent.Core.Proxy.Requests;

public class GetScannerDevicesRequest : AgentRequest, IRequest<AgentResponseDevices>
{
}
