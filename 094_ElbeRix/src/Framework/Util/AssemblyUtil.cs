/*
 * Captures the framework assembly's version once, at type initialization, and treats two versions
 * as compatible when their major and minor numbers match.
 */
using System;
using System.Reflection;

namespace ElbeRix.Framework.Util
{
	public static class AssemblyUtil
	{
		static AssemblyUtil()
		{
			var name = typeof(AssemblyUtil).GetTypeInfo().Assembly.GetName();
			FrameworkAssemblyVersion = new NcAssemblyVersion
			{
				Major = name.Version.Major,
				Minor = name.Version.Minor,
				Build = name.Version.Build,
				Revision = name.Version.Revision
            };
		}

		public static NcAssemblyVersion FrameworkAssemblyVersion { get; set; }

		public static bool AssemblyVersionsCompatible(NcAssemblyVersion firstAssemblyVersion, NcAssemblyVersion secondAssemblyVersion)
        {
            return firstAssemblyVersion.Major == secondAssemblyVersion.Major
                && firstAssemblyVersion.Minor == secondAssemblyVersion.Minor;
        }
	}
}
