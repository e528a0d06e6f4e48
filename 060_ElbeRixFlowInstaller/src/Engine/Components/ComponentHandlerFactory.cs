using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Installer.Engine.Components;

/// <summary>
/// Attempts to get an <see cref="IComponentHandler" /> corresponding to the specified requirements.
/// </summary>
public static class ComponentHandlerFactory
{
    /// <summary>
    /// Creates a new <see cref="IComponentHandler" /> that matches the provided <see cref="PackageType" />.
    /// </summary>
    /// <param name="logger">The logger to be passed to the handler.</param>
    /// <param name="packageType">The desired <see cref="PackageType" />.</param>
    /// <returns>A new <see cref="IComponentHandler" /> instance.</returns>
    /// <exception cref="System.NotImplementedException">Missing component handler for package type: XYZ</exception>
    public static IComponentHandler CreateComponentHandler(INcLogger logger, PackageType packageType)
    {
        var componentHandler = GetComponentHandlerOrNull(logger, h => h.PackageType == packageType);
        if (componentHandler != null)
            return componentHandler;

        // A null result means no type matched without error, and is reported as a missing handler.
        throw new NotImplementedException($"Missing component handler for package type: {packageType}");
    }

    /// <summary>
    /// Creates a new <see cref="IComponentHandler" /> that matches the provided folder name.
    /// </summary>
    /// <param name="logger">The logger to be passed to the handler.</param>
    /// <param name="folderName">The desired folder name.</param>
    /// <returns>A new <see cref="IComponentHandler" /> instance.</returns>
    /// <exception cref="System.NotImplementedException">Missing component handler for folder: XYZ</exception>
    public static IComponentHandler CreateComponentHandler(INcLogger logger, string folderName)
    {
        // Folder matching ignores case, so "Portal" and "portal" resolve to the same handler.
        var componentHandler =
            GetComponentHandlerOrNull(logger, h => h.FolderName.Equals(folderName, StringComparison.InvariantCultureIgnoreCase));
        if (componentHandler != null)
            return componentHandler;

        throw new NotImplementedException("Missing component handler for folder: " + folderName);
    }

    /// <summary>
    /// Verifies if a new <see cref="IComponentHandler" /> instance with specified parameters can be created.
    /// </summary>
    /// <param name="logger">The logger to be passed to the handler.</param>
    /// <param name="folderName">The desired folder name.</param>
    /// <returns>True if a corresponding <see cref="IComponentHandler" /> exists; otherwise false.</returns>
    public static bool CanCreateComponentHandler(INcLogger logger, string folderName)
    {
        // This can still throw if handler types failed to construct and none matched, since the
        // lookup rethrows that error.
        var componentHandler =
            GetComponentHandlerOrNull(logger, h => h.FolderName.Equals(folderName, StringComparison.InvariantCultureIgnoreCase));
        return componentHandler != null;
    }

    /// <summary>
    /// Gets all <see cref="IComponentHandler" /> instances, ordered by <see cref="IComponentHandler.Priority" />.
    /// </summary>
    /// <param name="logger">The logger to be passed to the handlers.</param>
    /// <returns>A collection of all <see cref="IComponentHandler" />.</returns>
    public static IEnumerable<IComponentHandler> AllComponentHandlers(INcLogger logger)
    {
        // maintain our list of existing component handlers to be returned
        var componentList = new List<IComponentHandler>
        {
            new ServerComponent(logger),
            new ServiceComponent(logger),
            new WebClientComponent(logger),
            new AuthenticatorComponent(logger),
            new PortalComponent(logger),
            new StorageComponent(logger),
            new Portal2Component(logger),
            new Portal2ClientComponent(logger),
            new Portal2NetCoreComponent()
        };

        // Lower Priority values come first; OrderBy is stable, so equal priorities keep the list
        // order above.
        return componentList.OrderBy(p => p.Priority);
    }

    public static IEnumerable<IComponentHandler> AllComponentHandlers(INcLogger logger, Version version)
    {
        // A null version means no filtering; otherwise handlers are kept only when they accept the
        // major and minor numbers.
        return version == null
            ? AllComponentHandlers(logger)
            : AllComponentHandlers(logger).Where(x => x.ValidForVersion(version.Major, version.Minor));
    }

    private static IComponentHandler GetComponentHandlerOrNull(INcLogger logger,
        Func<IComponentHandler, bool> matchingFunc)
    {
        var componentType = typeof(IComponentHandler);
        // Scans every loaded assembly, so any concrete IComponentHandler in the AppDomain can be
        // picked, not just those listed in AllComponentHandlers; the first match in scan order
        // wins.
        var allTypes = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(s => s.GetTypes())
            .Where(p => componentType.IsAssignableFrom(p) && !p.IsInterface && !p.IsAbstract);

        Exception exception = null;
        foreach (var type in allTypes)
            try
            {
                // Handlers without a parameterless constructor must accept the logger as their
                // only argument, or CreateInstance throws.
                var handlerInstance =
                    type.GetConstructor(Type.EmptyTypes) == null
                        ? (IComponentHandler) Activator.CreateInstance(type, logger) // only use logger constructor
                        : (IComponentHandler) Activator.CreateInstance(type); // use parameterless constructor

                if (matchingFunc.Invoke(handlerInstance))
                    return handlerInstance;
            }
            catch (Exception exc)
            {
                // A failing type does not stop the scan; only the last exception is kept and
                // rethrown if no handler matched.
                exception = exc;
            }

        // A match returns before this point, so a construction failure elsewhere is only surfaced
        // when nothing matched.
        if (exception != null) throw exception;

        return null;
    }
}
