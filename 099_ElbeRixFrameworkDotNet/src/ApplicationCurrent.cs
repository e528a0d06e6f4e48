/*
 * Exposes the application settings resolved through NcDependencyResolver and derives a per-user
 * folder path from them.
 */
using System;
using System.IO;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.DotNet.ApplicationSettings;

namespace ElbeRix.Framework.DotNet
{
    public class ApplicationCurrent
    {
        /// <summary>
        /// Resolved anew on every access, so no settings instance is cached in this class.
        /// </summary>
        public static IApplicationSettings AppSettings
        {
            get
            {
                return NcDependencyResolver.Instance.Resolve<IApplicationSettings>();
            }
        }

        /// <summary>
        /// Combines the roaming application-data folder, "ElbeRix" and the ApplicationKey; with key
        /// "Demo" on Windows this yields a path ending in AppData\Roaming\ElbeRix\Demo.
        /// </summary>
        public static string UserSettingsPath
        {
            get
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                return Path.Combine(path, "ElbeRix", AppSettings.ApplicationKey);
            }
        }
    }
}
