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
    }
}
