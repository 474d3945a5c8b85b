/*
 * Field-less agent request answered through MediatR with HostInformation.
 */
using MediatR;
using SolrirexAgent.Models;

namespace Tallevio.Agent.Core.Proxy.Requests
{
  public class HostInformationRequest : AgentRequest, IRequest<HostInformation>
  {
  }
}
