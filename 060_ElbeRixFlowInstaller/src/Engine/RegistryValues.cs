/*
 * Holds the names of the string values stored in each instance subkey; SERVER_SITE_NAME and
 * SITE_NAME both name the same SiteName value.
 */
namespace ElbeRix.Flow.Installer.Engine
{
    public class RegistryValues
    {
        public const string APPLICATION_PATH = "ApplicationPath";
        public const string DIRECTORY = "InstallDirectory";
        public const string STORAGE_DIRECTORY = "StorageDirectory";
        public const string SERVER_SITE_NAME = "SiteName";
        public const string PORTAL2_VERSION = "Portal2Version";
        public const string INSTANCE_NAME = "InstanceName";
        public const string VERSION = "Version";
        public const string SITE_NAME = "SiteName";
        public const string SERVER_BASE_URL = "ServerBaseUrl";
    }
}
