using System;

namespace ElbeRix.Flow.Installer.Services.VersionService
{
    /// <summary>
    /// Which server settings an installed version offers. API hardening (blocking Studio requests from
    /// outside the local network) and forced log-in came with the login hardening of 6.12 (the version
    /// whose server settings gain the failed-login keys); an unknown version offers everything.
    /// </summary>
    public class VersionService
    {
        public enum Feature
        {
            ApiHardening,
            ForceLogin
        }

        private static readonly VersionService instance = new VersionService();

        public static VersionService GetInstance() => instance;

        public bool Available(Version version, Feature feature) => version == null || version >= new Version(6, 12);
    }
}
