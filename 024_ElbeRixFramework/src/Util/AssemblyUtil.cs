/*
 * Reads the major, minor, build and revision numbers of the assembly that declares a given type.
 * It also compares two such versions for compatibility.
 */
using System;
using System.Reflection;
using ElbeRix.Framework;

namespace ElbeRix.Framework.Util
{
    public static class AssemblyUtil
    {
        public static bool AssemblyVersionsCompatible(NcAssemblyVersion firstAssemblyVersion, NcAssemblyVersion secondAssemblyVersion)
        {
            return firstAssemblyVersion.Major == secondAssemblyVersion.Major && firstAssemblyVersion.Minor == secondAssemblyVersion.Minor;
        }

        public static NcAssemblyVersion GetAssemblyVersion(this Type type)
        {
            var version = type.GetTypeInfo().Assembly.GetName();
            return new NcAssemblyVersion()
            {
                Major = version.Version.Major,
                Minor = version.Version.Minor,
                Build = version.Version.Build,
                Revision = version.Version.Revision
            };
        }
    }
}
