/*
 * Marker request asking, through MediatR, for the available printing modes.
 */
using MediatR;
using SolrirexAgent.Models;

namespace Tallevio.Agent.Core.Proxy.Requests;

public class GetPrintingModesRequest : AgentRequest, IRequest<AgentResponsePrintingModes>
{
}
