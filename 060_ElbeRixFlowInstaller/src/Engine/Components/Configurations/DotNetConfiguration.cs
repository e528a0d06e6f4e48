/*
 * Wraps one application's web.config under an IIS site: the constructor opens it at "/" plus the
 * app name, SetSetting changes appSettings in memory, and Save writes the changes back.
 */
using System.Configuration;
using System.Web.Configuration;
using ElbeRix.Flow.Installer.Engine.Wrappers;

namespace ElbeRix.Flow.Installer.Engine.Components.Configurations
{
    public class DotNetConfiguration : IConfiguration
    {
        private Configuration configuration { get; set; }

        public DotNetConfiguration(string appName, ISite site)
        {
            configuration = site.OpenWebConfiguration($"/{appName}");
        }

        public void Save()
        {
            configuration.Save(ConfigurationSaveMode.Modified);
        }

        public void SetSetting(string key, string value)
        {
            // Removing first means an existing key is replaced rather than added a second time.
            configuration.AppSettings.Settings.Remove(key);
            configuration.AppSettings.Settings.Add(new KeyValueConfigurationElement(key, value));
        }
    }
}
