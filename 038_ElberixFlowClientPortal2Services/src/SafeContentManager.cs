/*
 * Rewrites, in place, the stored configuration of each portlet in a container DTO. Each
 * configuration is deserialized through the plugin package for its portlet type, passed through
 * that configuration object's MakeSafeContent, and serialized back with the same package. The
 * container is changed directly and nothing is returned.
 */
using Elberix.Flow.Client.Portal2.Dto.PortletContainer;
using Elberix.Flow.Client.Portal2.Plugins;
using System;

namespace Elberix.Flow.Client.Portal2.Services;

public class SafeContentManager : ISafeContentManager
{
    private readonly IPluginPackageService pluginPackageService;

    public SafeContentManager(IPluginPackageService pluginPackageService)
    {
        this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
    }

    public void MakeSafeContent(PortletContainerDto portletContainer)
    {
        foreach (var portlet in portletContainer.Portlets)
        {
            var package = pluginPackageService.GetPluginPackageByCode(portlet.PortletType);
            var configObject = package.DeserializeConfigurationObject(portlet.Configuration);
            configObject.MakeSafeContent();
            portlet.Configuration = package.SerializeConfigurationObject(configObject);
        }
    }
}
