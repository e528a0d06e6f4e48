using System.Configuration;

namespace Elberix.Flow.Studio.Launcher.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The base of the launcher's service address; the user name and "Launcher" follow it.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("net.pipe://localhost/ElberixFlowStudioLauncher")]
        public string HostBaseAddress => (string)this[nameof(HostBaseAddress)];
    }
}
