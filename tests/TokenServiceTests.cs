/*
 * Runs TokenService against local HttpListeners, with one Dev environment configured. Create
 * builds the service with a real SecretsProvider and IHttpClientFactory and returns them with the
 * configuration, so that tests can preset or read the token and the current server.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Tallevio.Agent.Server.Configuration;
using Tallevio.Agent.Server.Providers;

namespace Solrirex.Agent.Tests;

public class TokenServiceTests
{
    private static (TokenService, SecretsProvider, ApiConfiguration) Create(string url)
    {
        // Only one environment, Dev, which has the key "key".
        var configuration = new ApiConfiguration { Environments = { ["Dev"] = new EnvironmentEntry { Url = url, ApiKey = "key" } } };
        var secrets = new SecretsProvider(NullLogger<SecretsProvider>.Instance);
        var clients = new ServiceCollection().AddHttpClient().BuildServiceProvider().GetRequiredService<IHttpClientFactory>();
        return (new TokenService(NullLogger<TokenService>.Instance, secrets, configuration, clients), secrets, configuration);
    }

    [Theory]
    [InlineData(HttpStatusCode.Unauthorized)]
    [InlineData(HttpStatusCode.NotFound)]
    public async Task RefreshToken_KeepsTheHeldToken_WhenTheServerRefuses(HttpStatusCode status)
    {
        // The server answers once with the given status and an empty body, and reports the
        // x-api-key it received.
        using var server = AgentFixture.Listen(out var url);
        var asked = Task.Run(async () =>
        {
            var context = await server.GetContextAsync();
            context.Response.StatusCode = (int)status;
            context.Response.Close();
            return context.Request.Headers["x-api-key"];
        });
        var (service, secrets, _) = Create(url);
        secrets.SetToken("held");

        await service.RefreshTokenAsync(true);

        // The configured key was sent. The refusal, whether 401 or 404, left the earlier token in
        // place.
        Assert.Equal("key", await asked);
        Assert.Equal("held", secrets.GetToken());
    }

    [Fact]
    public async Task Environment_MustBeAConfiguredOne()
    {
        var (service, _, configuration) = Create("http://localhost/");

        // An unknown name is ignored, so CurrentServer stays Dev.
        service.SetEnvironment("Nowhere");
        Assert.Equal("Dev", configuration.CurrentServer);

        // When CurrentServer names no configured environment, a refresh throws.
        configuration.CurrentServer = "Nowhere";
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.RefreshTokenAsync(true));
    }
}
