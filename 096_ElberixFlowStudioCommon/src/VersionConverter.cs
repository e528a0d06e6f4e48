/*
 * Copies the four parts of a SharedAssemblyVersion, field by field, into a new NcAssemblyVersion.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework;

namespace Elberix.Flow.Studio.Common
{
    public static class VersionConverter
    {
        public static NcAssemblyVersion ToNc(SharedAssemblyVersion version)
        {
            return new NcAssemblyVersion { Major = version.Major, Minor = version.Minor, Build = version.Build, Revision = version.Revision };
        }
    }
}
