/*
 * Persists the agent's ID as JSON in a secrets file under the user's application-data folder and
 * keeps the server-issued token only in memory. GenerateAgentIdAsync must run before the ID is
 * read, because it creates the file if needed and writes a fresh GUID when the stored ID is empty.
 * GetSecretsAsync reads the file back and falls back to an empty Secrets on a missing file, a null
 * payload or any error, so callers always get an object. The token is set after a successful token
 * request and is gone when the instance is.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Tallevio.Agent.Server.Providers;

public class Secrets
{
    public string AgentId { get; init; } = string.Empty;
}

public class SecretsProvider : ISecretsProvider
{
    /// <summary>
    /// Held only in memory; an empty value means no token, which is what TokenExistsAsync checks.
    /// </summary>
    private string _token;
    private readonly string _secretsFilePath;
    private readonly ILogger _logger;

    public SecretsProvider(ILogger<SecretsProvider> logger)
    {
        _token = string.Empty;
        _logger = logger;
        _secretsFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "Tallevio.Agent.Server", "build", "secrets.json");

        _logger.LogInformation("TokenProvider initialized. Token file path: {TokenFilePath}", _secretsFilePath);
    }

    public async Task GenerateAgentIdAsync()
    {
        try
        {
            // Writing an empty Secrets first means the read below finds an empty ID and falls
            // through to generating one.
            if (!File.Exists(_secretsFilePath))
            {
                _logger.LogWarning("Secrets file does not exist at path: {TokenFilePath}. Creating a new file.", _secretsFilePath);
                Directory.CreateDirectory(Path.GetDirectoryName(_secretsFilePath)!); 
                await File.WriteAllTextAsync(_secretsFilePath, JsonSerializer.Serialize(new Secrets(), AgentSerializerContext.Default.Secrets));
            }

            var secretsText = await File.ReadAllTextAsync(_secretsFilePath);
            var secrets = JsonSerializer.Deserialize(secretsText, AgentSerializerContext.Default.Secrets);
            // An existing ID is kept, so the agent ID stays stable across runs.
            if (!string.IsNullOrEmpty(secrets?.AgentId))
            {
                return;
            }

            var newSecrets = new Secrets
            {
                AgentId = Guid.NewGuid().ToString()
            };

            secretsText = JsonSerializer.Serialize(newSecrets, AgentSerializerContext.Default.Secrets);
            Directory.CreateDirectory(Path.GetDirectoryName(_secretsFilePath)!);
            await File.WriteAllTextAsync(_secretsFilePath, secretsText);

            _logger.LogInformation("Token retrieved successfully from file.");
        }
        catch (Exception ex)
        {
            // Any file or JSON failure is logged and swallowed, so the caller cannot tell whether
            // an ID was written.
            _logger.LogError(ex, "Error reading token from file.");
        }
    }

    public async Task<Secrets> GetSecretsAsync()
    {
        try
        {
            if (!File.Exists(_secretsFilePath))
            {
                _logger.LogWarning("Token file does not exist at path: {TokenFilePath}. Creating a new file.", _secretsFilePath);
                Directory.CreateDirectory(Path.GetDirectoryName(_secretsFilePath)!);
                await File.WriteAllTextAsync(_secretsFilePath, JsonSerializer.Serialize(new Secrets(), AgentSerializerContext.Default.Secrets));
                return new Secrets();
            }

            var secretsText = await File.ReadAllTextAsync(_secretsFilePath);
            var secrets = JsonSerializer.Deserialize(secretsText, AgentSerializerContext.Default.Secrets);

            _logger.LogInformation("Token retrieved successfully from file.");
            // A file holding literal null makes Deserialize return null, hence the fallback.
            return secrets ?? new Secrets();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error reading token from file.");
            return new Secrets();
        }
    }

    public void SetToken(string token)
    {
        try
        {
            _token = token;
            _logger.LogInformation("Token successfully set.");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error writing token to file.");
        }
    }

    public string GetToken()
    {
        return _token;
    }

    public Task<bool> TokenExistsAsync()
    {
        return Task.FromResult(!string.IsNullOrEmpty(_token));
    }
}
