/*
 * Holds four version numbers, formats them as a dotted string and converts them to System.Version,
 * which throws if any of them is negative.
 */
using System;

namespace ElbeRix.Framework
{
    public class NcAssemblyVersion
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }
        public int Revision { get; set; }

        public string VersionInfo => $"{Major}.{Minor}.{Build}.{Revision}";

        public Version ToVersion()
        {
            return new Version(Major, Minor, Build, Revision);
        }
    }
}
