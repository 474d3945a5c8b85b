/*
 * Makes a PrintingJob sendable through MediatR as a request with no response.
 */
using MediatR;
using SolrirexAgent.Models;

namespace Tallevio.Agent.Core.Proxy.Requests;

public class CreatePrintingJobRequest : PrintingJob, IRequest
{
}
