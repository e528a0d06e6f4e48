using System;

namespace ElbeRix.Portal.Interfaces
{
    public interface IVersionService
    {
        Version CurrentVersion { get; }

        bool IsPortalUpToDate();

        /// <summary>
        /// Tells whether the given version is compatible with CurrentVersion on the major number.
        /// </summary>
        bool MajorVersionsCompatible(Version version);

        /// <summary>
        /// CurrentVersion as the portal shows it and a licence names it: major, minor and build.
        /// </summary>
        string GetShortVersion();

        /// <summary>
        /// The version that follows the given one on the way to CurrentVersion.
        /// </summary>
        string GetNextVersion(string version);
    }
}
