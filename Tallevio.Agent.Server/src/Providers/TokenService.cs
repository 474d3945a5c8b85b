/*
 * Obtains an access token for the agent from the active server environment and hands it to the
 * secrets provider. InitializeAgentIdAsync makes sure an agent ID exists, then requests a token
 * only when none is held. RefreshTokenAsync makes the same check but can be forced, which the tray
 * does after SetEnvironment switches the shared ApiConfiguration. RequestTokenAsync posts the
 * agent ID with the environment's API key header and stores the returned token; HTTP and parse
 * failures are logged, not thrown.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Tallevio.Agent.Server.Configuration;
using Tallevio.Agent.Server.Models;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;

namespace Tallevio.Agent.Server.Providers;

public interface ITokenService
{
    Task InitializeAgentIdAsync();
    Task RefreshTokenAsync(bool isTrayRequest = false);
    void SetEnvironment(string env);
}

public class TokenService : ITokenService
{
    private readonly ILogger<TokenService> _logger;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ISecretsProvider _secretsProvider;
    private readonly ApiConfiguration _apiConfiguration;

    private const string ApiKeyName = "x-api-key";
    private const string MediaApplicationJson = "application/json";
    private const string RouteToken = "/api/token";

    public TokenService(
        ILogger<TokenService> logger,
        ISecretsProvider secretsProvider,
        ApiConfiguration apiConfiguration,
        IHttpClientFactory httpClientFactory)
    {
        _logger = logger;
        _secretsProvider = secretsProvider;
        _apiConfiguration = apiConfiguration;
        _httpClientFactory = httpClientFactory;
    }

    public async Task InitializeAgentIdAsync()
    {
        // Runs first so the ID is on disk before RequestTokenAsync reads it.
        await _secretsProvider.GenerateAgentIdAsync();

        if (_apiConfiguration == null)
        {
            _logger.LogWarning("ApiConfiguration is null.");
            return;
        }

        // The token lives only in memory, so a newly constructed secrets provider reports none and
        // a request follows.
        var tokenExists = await _secretsProvider.TokenExistsAsync();

        if (tokenExists)
        {
            _logger.LogInformation("Token already exists.");
            return;
        }

        await RequestTokenAsync();
    }

    public async Task RefreshTokenAsync(bool isTrayRequest = false)
    {
        var tokenExists = await _secretsProvider.TokenExistsAsync();
        
        // isTrayRequest forces a new token even when one is held, so the token matches an
        // environment that was just switched to.
        if (!tokenExists || isTrayRequest)
        {
            await RequestTokenAsync();
        }
    }

    public void SetEnvironment(string env)
    {
        // An unknown name leaves CurrentServer unchanged, so later requests still go to the
        // previous server.
        if (_apiConfiguration.Environments.ContainsKey(env))
        {
            _apiConfiguration.CurrentServer = env;
            _logger.LogInformation("Environment changed to {Env}", env);
            _logger.LogInformation(_apiConfiguration.Environment);
        }
        else
        {
            _logger.LogWarning("Environment '{Env}' not found in configuration.", env);
        }
    }

    private async Task RequestTokenAsync()
    {
        // These calls sit outside the try block, so a CurrentServer that is missing from
        // Environments throws InvalidOperationException to the caller.
        var environment = _apiConfiguration.GetCurrentEnvironment();
        var url = environment.Url ?? "";
        var secrets = await _secretsProvider.GetSecretsAsync();
        var apiRequest = new ApiRequest { AgentId = secrets.AgentId };
        
        try
        {
            var client = _httpClientFactory.CreateClient("DynamicClient");
            client.DefaultRequestHeaders.Clear();
            client.BaseAddress = new Uri(url);
            client.DefaultRequestHeaders.Add(ApiKeyName, environment.ApiKey);

            var content = new StringContent(JsonConvert.SerializeObject(apiRequest), Encoding.UTF8, MediaApplicationJson);
            _logger.LogInformation("Sending request to {Url}{RouteToken}", url, RouteToken);
            
            var response = await client.PostAsync(RouteToken, content);
            
            // These two statuses return without a token, so the next RefreshTokenAsync call
            // retries; any other failure status throws from EnsureSuccessStatusCode into the
            // catch.
            if (response.StatusCode is HttpStatusCode.Unauthorized or HttpStatusCode.NotFound)
            {
                _logger.LogWarning("Received {StatusCode} status code from {Url}{RouteToken}", response.StatusCode, url, RouteToken);
                return;
            }

            response.EnsureSuccessStatusCode();

            var responseObject = await response.Content.ReadFromJsonAsync(AgentSerializerContext.Default.ApiResponse);
            if (responseObject == null)
            {
                _logger.LogWarning("Received null response from {Url}{RouteToken}", url, RouteToken);
                return;
            }
            
            _secretsProvider.SetToken(responseObject.Token);
            _logger.LogInformation("Token successfully retrieved and saved.");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while getting token from {Url}{RouteToken}", url, RouteToken);
        }
    }
}
