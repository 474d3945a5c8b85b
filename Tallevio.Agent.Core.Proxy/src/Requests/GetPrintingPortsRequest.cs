/*
 * Agent request without fields; its MediatR response carries the printing ports.
 */
using MediatR;
using SolrirexAgent.Models;

namespace Tallevio.Agent.Core.Proxy.Requests;

public class GetPrintingPortsRequest : AgentRequest, IRequest<AgentResponsePrintingPorts>
{
}
