/*
 * Rewires the event links between imported portlets once their rows exist under new ids.
 * ApplyMappers reads the new-to-old portlet id pairs held by the shared import mapper and loads
 * each imported portlet. For each one it rewrites the listeners so they point at the new ids of
 * their source portlets, drops receivers aimed outside the imported set, and writes the serialized
 * configuration back through the unit of work. It then lets the receiver service rebuild receivers
 * from the rewritten listeners. The import mapper must already hold the portlet id pairs, or no
 * portlet is selected and an empty list is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners;
using Elberix.Flow.Client.Portal2.Services.Receivers;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers
{
    /// <summary>App Portal Listeners mapper.</summary>
    public class ListenerMapper : IListenerMapper
    {
        /// <summary>Portal unit of work.</summary>
        private readonly IPortalUnitOfWork portalUnitOfWork;

        /// <summary>Plugin Package Service.</summary>
        private readonly IPluginPackageService pluginPackageService;

        /// <summary>Import Mapper.</summary>
        private readonly IImportMapper importMapper;

        /// <summary>Portlet Service.</summary>
        private readonly IPortletService portletService;

        /// <summary>Receiver Service.</summary>
        private readonly IReceiverService receiverService;

        /// <summary>Mapper.</summary>
        private readonly IMapper mapper;

        /// <summary>Initializes a new instance of the <see cref="ListenerMapper"/> class.</summary>
        /// <param name="portalUnitOfWork">Portal unit of work.</param>
        /// <param name="pluginPackageService">Plugin package service.</param>
        /// <param name="importMapper">Import mapper.</param>
        /// <param name="portletService">Portlet service.</param>
        /// <param name="receiverService">Receiver service.</param>
        /// <param name="mapper">The mapper.</param>
        public ListenerMapper(IPortalUnitOfWork portalUnitOfWork, IPluginPackageService pluginPackageService, IImportMapper importMapper, IPortletService portletService, IReceiverService receiverService, IMapper mapper)
        {
            // Each dependency is required, and a null one fails at construction with
            // ArgumentNullException instead of at first use.
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
            this.importMapper = importMapper ?? throw new ArgumentNullException(nameof(importMapper));
            this.portletService = portletService ?? throw new ArgumentNullException(nameof(portletService));
            this.receiverService = receiverService ?? throw new ArgumentNullException(nameof(receiverService));
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        }

        /// <summary>Apply listener mappers.</summary>
        /// <returns>List of mapped listeners.</returns>
        public IList<IPluginConfiguration> ApplyMappers()
        {
            List<IPluginConfiguration> mappedListeners = new();
            // The import mapper's keys are new ids, so this list is the set of portlets created by
            // the current import; it is copied once and then used both to select portlets and to
            // prune receivers.
            List<int> listOfPortletsToCheck = this.importMapper.PortletNewIds.ToList();

            // ToList finishes the query before the loop starts, so the loop updates rows of the
            // same repository it read from only after reading has ended.
            foreach (var portlet in this.portalUnitOfWork.PortletRepository.Get().Where(x => listOfPortletsToCheck.Contains(x.Id)).ToList())
            {
                // The portlet's type code selects the plugin that reads and writes this portlet's
                // configuration text.
                var plugin = this.pluginPackageService.GetPluginPackageByCode(portlet.PortletType);
                var config = plugin.DeserializeConfigurationObject(portlet.Configuration);

                List<ListenerConfiguration> mappedListenerConfigurations = this.GetMappedListeners(config);
                // This replaces the listeners rather than merging them: any listener whose source
                // portlet has no mapping is gone after this line.
                config.ListenersConfiguration.Listeners = mappedListenerConfigurations;

                // A receiver is kept only if its destination id is already one of the new ids;
                // receiver ids are not translated here.
                config.ReceiversConfiguration.Receivers.RemoveAll(receiver =>
                                                                      {
                                                                          int destinationPortletId = receiver.To.Id;
                                                                          return !listOfPortletsToCheck.Contains(destinationPortletId);
                                                                      });

                // The rewritten configuration is serialized before Update, so the stored row
                // carries the remapped listeners and the pruned receivers.
                portlet.Configuration = plugin.SerializeConfigurationObject(config);

                this.portalUnitOfWork.PortletRepository.Update(portlet);

                PortletDto portletDto = this.mapper.Map<PortletDto>(portlet);
                // This runs after the listeners were replaced, so the receivers it adds come from
                // the remapped listener sources.
                this.receiverService.AddReceiversFromListenersConfig(portletDto, config.ListenersConfiguration);

                mappedListeners.Add(config);
            }

            return mappedListeners;
        }

        /// <summary>Gets the mapped listeners.</summary>
        /// <param name="configuration">The configuration.</param>
        /// <returns>A list of listeners.</returns>
        private List<ListenerConfiguration> GetMappedListeners(IPluginConfiguration configuration)
        {
            List<ListenerConfiguration> newConfiguration = new ();
            // An empty listener list gives an empty result.
            if (configuration.ListenersConfiguration.Listeners.Count > 0)
            {
                foreach (var listener in configuration.ListenersConfiguration.Listeners)
                {
                    // This is a reverse lookup: the dictionary is keyed by new id with the old id
                    // as value, so entries whose value equals the listener's source id yield the
                    // new ids. Example: with 101→5 stored, a listener from portlet 5 becomes a
                    // listener from portlet 101.
                    var associatedFromPortlets =
                        this.importMapper.MappedPortletsDict.Where(map => map.Value == listener.From.Id);
                    if (associatedFromPortlets.Count() > 0)
                    {
                        // If several new ids share one old id, each gets its own copy of the
                        // listener with the same Events.
                        foreach (var portlet in associatedFromPortlets)
                        {
                            newConfiguration.Add(
                                new ListenerConfiguration
                                {
                                    From = new ListenerFrom
                                    {
                                        Id = portlet.Key
                                    },
                                    Events = listener.Events
                                });
                        }
                    }
                }
            }

            return newConfiguration;
        }
    }
}
