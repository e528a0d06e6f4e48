/*
 * Registers plugin components in the shared Autofac builder Bootstrapper.builder, so these calls
 * must happen before that builder builds its container. Plugin assemblies are the referenced
 * assemblies whose full name starts with the plugin prefix. RegisterPlugins lets each plugin
 * register its own services. It then adds every plugin type implementing IPortletImportExport or
 * IPluginPackage. RegisterImportExportContent also scans the services assemblies for
 * IImportExportContent types. All scanned types are exposed under all their interfaces, with one
 * instance per lifetime scope.
 */
using Autofac;
using System;
using System.Linq;
using System.Reflection;
using System.Web.Compilation;
using System.Web.Http;

using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.PortletPlugin;

namespace ElbeRix.Portal.Web.Misc
{
  public static class PluginBootstrapper
  {
    public static void RegisterPlugins()
    {
      // Only referenced assemblies whose full name starts with "ElbeRix.Portal.PortletPlugin"
      // count as plugins.
      var pluginAssemblies =
        BuildManager.GetReferencedAssemblies()
          .Cast<Assembly>()
          .Where(x => x.FullName.StartsWith("ElbeRix.Portal.PortletPlugin")).ToArray();

      foreach (var assembly in pluginAssemblies)
      {
        // Assemblies for which CreateInstance gives null are skipped and register nothing
        // themselves. Their types are still scanned below.
        var portletPlugin = (IPortletPlugin)PortletPluginManager.CreateInstance(assembly);
        if (portletPlugin != null)
        {
          portletPlugin.Register(Bootstrapper.builder);
        }
      }

      // Both scans use the same plugin assembly array. A type implementing both interfaces is
      // registered by both scans.
      Bootstrapper.builder.RegisterAssemblyTypes(pluginAssemblies).Where(t => typeof(Services.ImportExport.IPortletImportExport).IsAssignableFrom(t))
      .AsImplementedInterfaces()
      .InstancePerLifetimeScope();


      Bootstrapper.builder.RegisterAssemblyTypes(pluginAssemblies).Where(t => typeof(Interfaces.IPluginPackage).IsAssignableFrom(t))
                .AsImplementedInterfaces()
                .InstancePerLifetimeScope();
    }

    public static void RegisterImportExportContent(HttpConfiguration config)
    {
      // Unlike RegisterPlugins, this scan also includes assemblies whose name starts with
      // "ElbeRix.Portal.Services".
      var pluginAssemblies =
        BuildManager.GetReferencedAssemblies()
          .Cast<Assembly>()
          .Where(x => x.FullName.StartsWith("ElbeRix.Portal.PortletPlugin") || x.FullName.StartsWith("ElbeRix.Portal.Services"))
          .ToArray();

      Bootstrapper.builder.RegisterAssemblyTypes(pluginAssemblies)
                    .Where(t => typeof(Services.ImportExport.IImportExportContent).IsAssignableFrom(t))
                    .AsImplementedInterfaces()
                    .InstancePerLifetimeScope();
    }
  }
}
