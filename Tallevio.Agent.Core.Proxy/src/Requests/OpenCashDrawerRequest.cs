/*
 * Lets a CashDrawerAction be sent through MediatR without a response.
 */
using MediatR;
using SolrirexAgent.Models;

namespace Tallevio.Agent.Core.Proxy.Requests;

public class OpenCashDrawerRequest : CashDrawerAction, IRequest
{
}
