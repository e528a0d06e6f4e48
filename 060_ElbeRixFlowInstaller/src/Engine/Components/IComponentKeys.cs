/*
 * Declares lookups of setting and binding key lists by major version and component.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Installer.Engine.Components
{
    internal interface IComponentKeys
    {
        List<string> GetAppSettings(int majorVer, string component);
        List<string> GetAppBindings(int majorVer, string component);
    }
}
