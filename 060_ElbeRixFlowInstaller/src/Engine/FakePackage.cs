/*
 * A package wrapper with no underlying package, whose version is just the text supplied to its
 * constructor; useful where code expects an IPackageWrapper but only a version string exists.
 */
using System.Net.NetworkInformation;
using NuGet.Configuration;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.Versioning;

namespace ElbeRix.Flow.Installer.Engine
{
    class FakePackage: PackageWrapper
    {
        public FakePackage(PackageType packageType, string text) : base(packageType,null)
        {
            // Hides the base VersionString, so the wrapper reports the caller's text and never
            // reads a version from the null package.
            VersionString = text;
        }

        public override string VersionString { get; }
    }
}
