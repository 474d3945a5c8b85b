/*
 * Request body carrying the agent's ID when asking for a token.
 */
namespace Tallevio.Agent.Server.Models
{
    public class ApiRequest
    {
        public string AgentId { get; set; } = string.Empty;
    }
}
