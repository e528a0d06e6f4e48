using System.Configuration;

namespace ElbeRix.Framework.DotNet.Configuration
{
    /// <summary>
    /// A provicer to return the .NET App.exe.config file settings
    /// </summary>
    public class ExeConfigurationProvider : IConfigurationProvider
    {
        /// <summary>
        /// Gets the configuration.
        /// </summary>
        public System.Configuration.Configuration GetConfiguration()
        {
            // Opens the application's own config file, not a per-user one, so saves change the
            // shared file.
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        }
    }
}
