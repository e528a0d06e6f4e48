/*
 * Exposes the FlowEnvironment app setting, read once on first access and cached afterwards.
 */
using System;
using System.Configuration;


namespace ElbeRix.Portal.Misc
{
    public static class Configuration
    {
        public static string FlowEnvironment { get { return _flowEnvironment.Value; } }

        /// <summary>
        /// Yields null when the key is missing; later config changes are not picked up.
        /// </summary>
        readonly static Lazy<string> _flowEnvironment = new Lazy<string>(
            () => ConfigurationManager.AppSettings["FlowEnvironment"]
            );
    }
}
