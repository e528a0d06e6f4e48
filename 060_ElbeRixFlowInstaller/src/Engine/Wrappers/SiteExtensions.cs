using System.Configuration;
using System.IO;

namespace ElbeRix.Flow.Installer.Engine.Wrappers
{
    public static class SiteExtensions
    {
        /// <summary>
        /// Opens the web.config of the site's application at virtualPath ("/My.Env.Server") from the folder the site
        /// maps it to. (System.Web's WebConfigurationManager asks IIS for that mapping, which only a web host has.)
        /// </summary>
        public static Configuration OpenWebConfiguration(this ISite site, string virtualPath) =>
            ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(site.PhysicalPath(virtualPath), "web.config") },
                ConfigurationUserLevel.None);
    }
}
