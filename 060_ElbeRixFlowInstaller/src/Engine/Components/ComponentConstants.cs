using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Installer.Engine.Components;

/// <summary>
/// Contains constants shared by all component handlers.
/// </summary>
public static class ComponentConstants
{
    /// <summary>
    /// Gets the web.config app settings for the specified component, major version, and minor version.
    /// </summary>
    /// <param name="majorVer">The major version of Flow.</param>
    /// <param name="minorVer">The minor version of Flow.</param>
    /// <param name="component">The component type.</param>
    /// <returns>The names of the web.config app settings for the specified component and version.</returns>
    public static IEnumerable<string> GetAppSettings(int majorVer, int minorVer, PackageType component)
    {
        switch (component)
        {
            case PackageType.Server:
                return Constant.Server.WebConfig.ConfigurationList(majorVer, minorVer);
            case PackageType.Portal:
                return Constant.Portal.WebConfig.ConfigurationList(majorVer, minorVer);
            case PackageType.WebClient:
                return Constant.WebClient.WebConfig.ConfigurationList(majorVer, minorVer);
            case PackageType.Storage:
                return Constant.Storage.WebConfig.ConfigurationList(majorVer, minorVer);
            case PackageType.Authenticator:
                return Constant.Authenticator.WebConfig.ConfigurationList(majorVer, minorVer);
            // Portal2 and Portal2Client share one setting list, so a change to it affects both
            // components.
            case PackageType.Portal2 or PackageType.Portal2Client:
                return Constant.Portal2.WebConfig.ConfigurationList(majorVer, minorVer);
            // Service runs without a web.config, so asking for its settings is treated as a caller
            // error rather than returning an empty list.
            case PackageType.Service:
                throw new ArgumentException("Component does not have a web config");
            // A PackageType added without a case here fails at run time with this exception
            // instead of silently returning no settings.
            default:
                throw new ArgumentException($"Unknown component: {component}");
        }
    }
}
