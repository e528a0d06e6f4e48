/*
 * Declares a configuration contract with SetSetting for string key-value pairs and a Save method.
 */
namespace ElbeRix.Flow.Installer.Engine.Components.Configurations
{
    public interface IConfiguration
    {
        void Save();
        void SetSetting(string key, string value);
    }
}
