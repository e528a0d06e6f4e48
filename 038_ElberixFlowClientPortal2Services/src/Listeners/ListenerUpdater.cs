/*
 * Removes every listener whose source id matches a given id from stored portlet configurations.
 * Portlets are first picked by a text search for the serialized source object. Each match's
 * configuration is then deserialized by the plugin package for its portlet type, filtered, and
 * serialized back onto the portlet.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Listeners;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Listeners
{
    public class ListenerUpdater : IListenerUpdater
    {
        private readonly IPluginPackageService pluginPackageService;
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly INcJsonConverter converter;
        public ListenerUpdater(
            IPortalUnitOfWork portalUnitOfWork,
            IPluginPackageService pluginPackageService,
            INcJsonConverter converter)
        {
            this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }
        public void DeleteListeners(int id)
        {
            // The serialized source object is used as a text pattern, so only portlets whose
            // stored JSON contains exactly this text form are found.
            var listenerPatter = converter.SerializeObject(new ListenerFrom
            {
                Id = id
            });
            // ToList loads the matches before configurations are rewritten inside the loop.
            foreach (var portlet in portalUnitOfWork.PortletRepository.Get().Where(x => x.Configuration.Contains(listenerPatter)).ToList()) 
            { 
                var pluginPackage = pluginPackageService.GetPluginPackageByCode(portlet.PortletType);
                var configuration = pluginPackage.DeserializeConfigurationObject(portlet.Configuration);
                // The text match is only a prefilter; here listeners are compared by From.Id, and
                // all others are kept in their order.
                var newListeners = configuration.ListenersConfiguration.Listeners.Where(listener=>listener.From.Id != id).ToList();
                configuration.ListenersConfiguration.Listeners = newListeners;
                portlet.Configuration = pluginPackage.SerializeConfigurationObject(configuration);
            }
        }

    }
}
