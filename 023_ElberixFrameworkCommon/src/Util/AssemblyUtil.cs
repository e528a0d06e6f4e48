namespace Elberix.Framework.Common.Util
{
    using System;
    using System.Reflection;
    using ElbeRix.Framework;

    /// <summary>
    /// Util that handles assemblies.
    /// </summary>
    public static class AssemblyUtil
    {
        /// <summary>
        /// Compares to assemblies
        /// </summary>
        /// <param name="firstAssemblyVersion">Assembly version one.</param>
        /// <param name="secondAssemblyVersion">Assembly version two.</param>
        /// <returns>A bool indicating if the assemblies are compatible</returns>
        public static bool AssemblyVersionsCompatible(NcAssemblyVersion firstAssemblyVersion, NcAssemblyVersion secondAssemblyVersion)
        {
            return firstAssemblyVersion.Major == secondAssemblyVersion.Major && firstAssemblyVersion.Minor == secondAssemblyVersion.Minor;
        }

        /// <summary>
        /// Gets an assemblyName from a type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>NcAssemblyVersion</returns>
        public static NcAssemblyVersion GetAssemblyVersion(System.Type type)
        {
            // The version is read from the assembly that declares the given type, not from the
            // calling assembly.
            AssemblyName ncAssemblyName = type.GetTypeInfo().Assembly.GetName();
            return new NcAssemblyVersion()
            {
                Major = ncAssemblyName.Version.Major,
                Minor = ncAssemblyName.Version.Minor,
                Build = ncAssemblyName.Version.Build,
                Revision = ncAssemblyName.Version.Revision
            };
        }
    }
}
