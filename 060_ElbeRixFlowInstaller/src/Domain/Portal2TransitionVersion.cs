using System;

namespace ElbeRix.Flow.Installer.Domain
{
    public class Portal2TransitionVersion
    {
        /// <summary>
        /// Version 6.12 with the largest possible build number, so it is newer than every real 6.12
        /// build.
        /// </summary>
        public static Version Version => new Version(6, 12, int.MaxValue);
    }
}
