/*
 * Exposes this assembly's version as Major.Minor.Build, for example 3.2.1 for assembly version
 * 3.2.1.0.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

using System.Reflection;

public static class VersionNumberHelper
{
    /// <summary>
    /// The static initializer builds the string once, so every call returns the same value.
    /// </summary>
    private static readonly string Version = $"{typeof(VersionNumberHelper).GetTypeInfo().Assembly.GetName().Version!.Major}.{typeof(VersionNumberHelper).GetTypeInfo().Assembly.GetName().Version!.Minor}.{typeof(VersionNumberHelper).GetTypeInfo().Assembly.GetName().Version!.Build}";

    public static string VersionNumber()
    {
        return Version;
    }
}
