/*
 * Token endpoint reply; only the Token value is read from it.
 */
namespace Tallevio.Agent.Server.Models
{
    public class ApiResponse
    {
        public string Token { get; set; } = string.Empty;
    }
}
