using System;
using System.IO;
using NuGet.Configuration;

namespace Elberix.Flow.Studio.Launcher.Utilities
{
    /// <summary>
    /// The package source a setting names: a feed address, or a folder of .nupkg files, a relative one being in the
    /// working folder (NuGet finds no package by id in a relative source).
    /// </summary>
    internal static class NugetSource
    {
        public static PackageSource FromAddress(string address) =>
            new PackageSource(Uri.TryCreate(address, UriKind.Absolute, out _) ? address : Path.GetFullPath(address));
    }
}
