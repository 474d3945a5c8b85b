/*
 * Two-valued flag that tells authorized and unauthorized connections apart.
 */
namespace Tallevio.Agent.Server.Models;

public enum ConnectionType
{
    Authorized,
    Unauthorized
}
