// Stand-in for the agent's API server, a sign-in service, and for a payment terminal, neither of
// which can be had here. POST /api/token issues a new random token for the agent that shows the
// right x-api-key and prints it; GET /terminal answers 200 with the message it received.
using System.Security.Cryptography;

var app = WebApplication.CreateBuilder(args).Build();
var apiKey = app.Configuration["ApiKey"];

app.MapPost("/api/token", (HttpRequest request, TokenRequest body) =>
{
    if (request.Headers["x-api-key"] != apiKey)
    {
        return Results.Unauthorized();
    }

    var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
    Console.WriteLine($"Agent {body.AgentId} token: {token}");
    return Results.Json(new { token });
});

app.MapGet("/terminal", (HttpRequest request) => Uri.UnescapeDataString(request.QueryString.Value?.TrimStart('?') ?? string.Empty));

app.Run();

record TokenRequest(string AgentId);
