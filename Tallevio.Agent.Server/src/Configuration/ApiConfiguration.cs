/*
 * Holds the server environments by name, each with a URL and API key, and which one is active;
 * GetCurrentEnvironment resolves the active entry for token requests.
 */
using System;
using System.Collections.Generic;

namespace Tallevio.Agent.Server.Configuration;

public class ApiConfiguration
{
    public const string ConfigurationPath = "Server";

    public string CurrentServer { get; set; } = "Dev";
    public string Environment { get; set; } = string.Empty;
    public Dictionary<string, EnvironmentEntry> Environments { get; set; } = [];
    public EnvironmentEntry GetCurrentEnvironment()
    {
        // The lookup uses CurrentServer, not Environment; with the default "Dev" and no "Dev" key,
        // this throws.
        if (!Environments.TryGetValue(CurrentServer, out var environment))
        {
            throw new InvalidOperationException($"Environment '{CurrentServer}' not found in configuration.");
        }

        return environment;
    }
}

public class EnvironmentEntry
{
    public string Url { get; set; } = string.Empty;
    public string ApiKey { get; set; } = string.Empty;
}
