/*
 * Reports the running assembly's version as major.minor.build.
 */
using System.Reflection;

namespace Tallevio.Agent.Server.Providers
{
    public static class VersionProvider
    {
        public static string GetVersion()
        {
            var version = Assembly.GetExecutingAssembly().GetName()?.Version;
            return $"{version?.Major}.{version?.Minor}.{version?.Build}".Trim('.');
        }
    }

}
