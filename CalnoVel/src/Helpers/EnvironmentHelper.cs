/*
 * Maps the configured identity sign-in URL to a deployment environment, and that environment to a
 * protocol scheme string. GetProtocolScheme calls GetEnvironment each time, so both read
 * Settings.Default.IdentitySignInUrl afresh on every call.
 */
using System;
using CalnoVel.Properties;

namespace CalnoVel.Helpers
{
    public static class EnvironmentHelper
    {
        /// <summary>
        /// Gets the protocol scheme associated with the environment.
        /// </summary>
        /// <returns></returns>
        public static string GetProtocolScheme()
        {
            switch (GetEnvironment())
            {
                case Environment.Production:
                    return "chime";
                case Environment.Beta:
                case Environment.Gamma:
                case Environment.Alpha:
                    return "chime-debug";
            }

            // Reached for Environment.Unknown, so an unrecognised sign-in host yields this
            // fallback scheme.
            return "unknown";
        }

        /// <summary>
        /// Gets the environment parsing from identity sign-in url.
        /// </summary>
        /// <returns></returns>
        public static Environment GetEnvironment()
        {
            // The Uri constructor throws if the setting is null or not an absolute URI; the host
            // is lowercased so the suffix checks ignore case.
            var host = new Uri(Settings.Default.IdentitySignInUrl).Host.ToLower();

            // Order matters: each prefixed suffix also ends with the production suffix, so testing
            // production first would classify every pre-production host as Production.
            if (host.EndsWith("g.app.chime.aws"))
            {
                return Environment.Gamma;
            }
            if (host.EndsWith("b.app.chime.aws"))
            {
                return Environment.Beta;
            }
            if (host.EndsWith("a.app.chime.aws"))
            {
                return Environment.Alpha;
            }
            if (host.EndsWith("app.chime.aws"))
            {
                return Environment.Production;
            }

            return Environment.Unknown;
        }
    }
}
