/*
 * Contract for creating and reading the stored agent ID and for holding the current token.
 */
using Tallevio.Agent.Server.Configuration;
using System.Threading.Tasks;

namespace Tallevio.Agent.Server.Providers;

public interface ISecretsProvider
{
    Task GenerateAgentIdAsync();
    Task<Secrets> GetSecretsAsync();
    void SetToken(string token);
    string GetToken();
    Task<bool> TokenExistsAsync();
}
