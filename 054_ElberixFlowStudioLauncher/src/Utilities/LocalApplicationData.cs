using System;
using System.IO;

namespace Elberix.Flow.Studio.Launcher.Utilities
{
    internal static class LocalApplicationData
    {
        /// <summary>
        /// The user settings file of a program: user.config in a folder named after it in the local
        /// application data.
        /// </summary>
        public static string GetExeLocalAppDataUserConfigPath(string exePath) => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            Path.GetFileNameWithoutExtension(exePath),
            "user.config");
    }
}
