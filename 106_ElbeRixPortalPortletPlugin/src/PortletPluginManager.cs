/*
 * Creates an instance of the first public, non-abstract type in an assembly that implements an
 * interface named IPortletPlugin.
 */
using ElbeRix.Portal.Interfaces;
using System;
using System.Reflection;

namespace ElbeRix.Portal.PortletPlugin
{
    public class PortletPluginManager
    {
        public static object CreateInstance(Assembly pluginAssembly)
        {
            foreach (Type type in pluginAssembly.GetTypes())
            {
                // GetInterface matches by simple name and ignores case.
                if (type.IsPublic && !type.IsAbstract && (type.GetInterface(nameof(IPortletPlugin), true) != null))
                {
                    return Activator.CreateInstance(pluginAssembly.GetType(type.ToString()));
                }
            }

            // The result is null when no type qualifies.
            return null;
        }
    }
}
