using System.Configuration;

namespace ElbeRix.Flow.Installer.Properties
{
    /// <summary>
    /// The installer's settings (applicationSettings in its .config). NugetServer is the package source the
    /// components and the installer's own updates come from: a feed address or a folder of .nupkg files.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting]
        [DefaultSettingValue("packages")]
        public string NugetServer => (string)this[nameof(NugetServer)];
    }
}
