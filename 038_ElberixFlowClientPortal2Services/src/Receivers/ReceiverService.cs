/*
 * Keeps portlet event links in step on both sides. A receiving portlet's configuration lists the
 * emitters it listens to, and each emitter's configuration lists the portlets that receive from
 * it. Each configuration is stored as a string and converted to an object and back by the plugin
 * package for the portlet's type. Adding listeners writes matching receiver entries into the
 * emitters. Changing them first removes stale entries, then adds new ones. Deleting a portlet
 * strips the entries on the other side that point to it. Only the add path updates and flushes the
 * emitters.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Receivers;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.Listeners;

namespace Elberix.Flow.Client.Portal2.Services.Receivers;

public class ReceiverService : IReceiverService
{
    private readonly IPluginPackageService pluginPackageService;
    private readonly IPortalUnitOfWork portalUnitOfWork;
    private readonly INcJsonConverter converter;

    /// <summary>
    /// Used by Except in GetDifferenceFromListenersConfigurations to decide when two listener
    /// entries count as equal.
    /// </summary>
    private readonly ListenerConfigurationComparer listenerConfigurationComparer;

    public ReceiverService(IPortalUnitOfWork portalUnitOfWork, IPluginPackageService pluginPackageService, INcJsonConverter converter)
    {
        this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
        this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        listenerConfigurationComparer = new ListenerConfigurationComparer();
        this.converter = converter ?? throw new System.ArgumentNullException(nameof(converter));
    }


    /// <summary>
    /// For each listener entry, loads the emitter named in From and makes sure its receivers list
    /// holds one entry for receiverPortlet, carrying that listener's Events. Each emitter is saved
    /// and flushed on its own.
    /// </summary>
    public void AddReceiversFromListenersConfig(PortletDto receiverPortlet, ListenersConfiguration? listenersConfig)
    {
        // A null configuration or a null listeners list means there is nothing to add.
        if (listenersConfig?.Listeners == null)
        {
            return;
        }

        foreach (var emitter in listenersConfig.Listeners)
        {
            var emitterPortlet = portalUnitOfWork.PortletRepository.GetById(emitter.From.Id);
            // An emitter id that no longer matches a stored portlet is skipped without error.
            if (emitterPortlet == null)
            {
                continue;
            }

            {
                var emitterConfiguration = GetConfigurationFromString(emitterPortlet.PortletType, emitterPortlet.Configuration);

                var existingReceivers = emitterConfiguration.ReceiversConfiguration.Receivers;

                // A deferred query, so Any and All below read the receivers list as it is at that
                // moment, before RemoveAll changes it.
                var existingReceiversWithCurrentPortlet = existingReceivers
                    .Where(receiver => receiver.To.Id == receiverPortlet.Id);

                if (existingReceiversWithCurrentPortlet.Any())
                {
                    // Existing entries are replaced only when every entry for this portlet has a
                    // different title or unique identifier. Example: if one of two entries still
                    // matches both, allChanged is false and the emitter is left alone. Events are
                    // not compared, so an existing entry keeps its old events.
                    bool allChanged = existingReceiversWithCurrentPortlet
                        .All(existingReceiver => IsReceiverConfigChanged(existingReceiver, receiverPortlet));

                    if (!allChanged)
                    {
                        continue;
                    }
                    // Removes every stale entry for this portlet, so that after the Add the
                    // emitter holds exactly one.
                    existingReceivers.RemoveAll(receiver => receiver.To.Id == receiverPortlet.Id);
                }

                var newReceiver = new ReceiverConfiguration()
                {
                    To = new Receiver
                    {
                        Id = receiverPortlet.Id,
                        Title = receiverPortlet.Title,
                        UniqueIdentifier = receiverPortlet.UniqueIdentifier
                    },
                    Events = emitter.Events
                };

                existingReceivers.Add(newReceiver);

                // The emitter's own package serializes the configuration, because each plugin type
                // has its own configuration format.
                var package = pluginPackageService.GetPluginPackageByCode(emitterPortlet.PortletType);
                emitterPortlet.Configuration = package.SerializeConfigurationObject(emitterConfiguration);
                portalUnitOfWork.PortletRepository.Update(emitterPortlet);
                // Flushing inside the loop writes each emitter before the next one is read.
                portalUnitOfWork.Flush();
            }
        }
    }

    public void AddReceiversFromPortletListeners(PortletDto portlet)
    {
        // Reads the stored configuration rather than the one in the dto, so this works from what
        // is already saved.
        var configuration = GetConfigurationFromPortletRepository(portlet.Id);
        AddReceiversFromListenersConfig(portlet, configuration?.ListenersConfiguration);
    }

    public void UpdateReceiversForChangedListenersConfiguration(PortletDto portlet)
    {
        // GetById is not checked for null, so this method needs the portlet to exist already. The
        // loaded entity is evicted from the session, if there is one, before the old and new
        // configurations are compared.
        var oldPortlet = portalUnitOfWork.PortletRepository.GetById(portlet.Id);
        portalUnitOfWork.GetSession()?.Evict(oldPortlet);
        //get configuration objects from DAL db and  current portlet
        var oldConfiguration = GetConfigurationFromString(oldPortlet.PortletType, oldPortlet.Configuration);
        var newConfiguration = GetConfigurationFromString(portlet.PortletType, portlet.Configuration);
        List<ListenerConfiguration> obsoleteListenersList;
        List<ListenerConfiguration> updatedListenersList;
        // Receiver entries stored at emitters copy the title and unique identifier. If either one
        // changed, every old listener counts as obsolete and every new one as updated.
        if (IsPortletChanged(oldPortlet, portlet))
        {
            //if the portlet itself is changed (name or datasource) no listeners comparison is needed, all old - obsolete, all new - updated
            obsoleteListenersList = oldConfiguration.ListenersConfiguration.Listeners;
            updatedListenersList = newConfiguration.ListenersConfiguration.Listeners;
        }
        else
        {
            //get obsolete and updated listeners
            obsoleteListenersList = GetDifferenceFromListenersConfigurations(oldConfiguration, newConfiguration);
            updatedListenersList = GetDifferenceFromListenersConfigurations(newConfiguration, oldConfiguration);
        }

        //delete current portlet from obsolete listeners and add it to updated listeners    
        RemoveReceiverFromObsoleteEmitters(portlet.Id, obsoleteListenersList);
        // Removal runs before adding. If an emitter appears in both lists, it ends up with a fresh
        // entry and not a deleted one.
        AddReceiverToUpdatedEmitters(portlet, updatedListenersList);
    }

    /// <summary>
    /// Called for a portlet that emits events. Its receiver ids are read from its own
    /// configuration, and each receiver drops the listener entries that come from it.
    /// </summary>
    public void DeleteListenerFromReceivers(PortletDto? emitterPortletToBeDeleted)
    {
        if (emitterPortletToBeDeleted == null)
        {
            return;
        }

        var portletToBeDeletedConfiguration = GetConfigurationFromString(emitterPortletToBeDeleted.PortletType, emitterPortletToBeDeleted.Configuration);
        var receiversIds = portletToBeDeletedConfiguration.ReceiversConfiguration.Receivers
            .Select(receiver => receiver.To.Id)
            .ToList();

        // Filtered by the id list collected above. Portlets no longer stored are simply not found.
        var receiversPortlets = portalUnitOfWork
            .PortletRepository
            .Get()
            .Where(portlet => receiversIds.Contains(portlet.Id));

        foreach (var recieverPortlet in receiversPortlets)
        {
            //take package and configuration
            var package = pluginPackageService.GetPluginPackageByCode(recieverPortlet.PortletType);
            var receiverConfiguration = package.DeserializeConfigurationObject(recieverPortlet.Configuration);

            //delete portlet to be deleted from it's receivers
            var listenersWithoutDeletingPortlet = receiverConfiguration.ListenersConfiguration.Listeners
                .Where(listener => listener.From.Id != emitterPortletToBeDeleted.Id).ToList();

            //save modified configuration in receiving portlet
            receiverConfiguration.ListenersConfiguration.Listeners = listenersWithoutDeletingPortlet;
            // Only the Configuration string of the loaded portlet is replaced; this method does
            // not call Update or Flush.
            recieverPortlet.Configuration = package.SerializeConfigurationObject(receiverConfiguration);
        }
    }

    /// <summary>
    /// Mirror of DeleteListenerFromReceivers: the listeners of the portlet being deleted name its
    /// emitters, and each emitter drops the receiver entries that point to that portlet.
    /// </summary>
    public void DeleteReceiverFromEmitters(PortletDto? receiverPortletToBeDeleted)
    {
        if (receiverPortletToBeDeleted == null)
        {
            return;
        }

        var portletToBeDeletedConfiguration = GetConfigurationFromString(receiverPortletToBeDeleted.PortletType, receiverPortletToBeDeleted.Configuration);
        var emittersIds = portletToBeDeletedConfiguration.ListenersConfiguration.Listeners
            .Select(listener => listener.From.Id)
            .ToList();

        var emittersPortlets = portalUnitOfWork
            .PortletRepository
            .Get()
            .Where(portlet => emittersIds.Contains(portlet.Id));

        foreach (var emitterPortlet in emittersPortlets)
        {
            //take package and configuration
            var package = pluginPackageService.GetPluginPackageByCode(emitterPortlet.PortletType);
            var emitterConfiguration = package.DeserializeConfigurationObject(emitterPortlet.Configuration);

            //delete portlet to be deleted from it's receivers
            var receiversWithoutDeletingPortlet = emitterConfiguration.ReceiversConfiguration.Receivers
                .Where(receiver => receiver.To.Id != receiverPortletToBeDeleted.Id).ToList();

            //save modified configuration in emitting portlet
            emitterConfiguration.ReceiversConfiguration.Receivers = receiversWithoutDeletingPortlet;
            // As in the listener case, only the loaded entity's Configuration changes; nothing
            // here updates or flushes.
            emitterPortlet.Configuration = package.SerializeConfigurationObject(emitterConfiguration);
        }
    }

    /// <summary>
    /// Replaces the portlet's receivers with an empty set and leaves its listeners unchanged. An
    /// unknown id returns without doing anything.
    /// </summary>
    public void ClearReceiversConfiguration(int portletIdToClear)
    {
        var portletToClear = portalUnitOfWork.PortletRepository.GetById(portletIdToClear);
        if (portletToClear == null)
        {
            return;
        }

        var package = pluginPackageService.GetPluginPackageByCode(portletToClear.PortletType);

        //get current configurations from portlets
        var portletToClearConfiguration =
            package!.DeserializeConfigurationObject(portletToClear!.Configuration);

        //clear the receivers configuration
        portletToClearConfiguration.ReceiversConfiguration = new ReceiversConfiguration();

        //save modified configuration object
        portletToClear.Configuration = package.SerializeConfigurationObject(portletToClearConfiguration);
    }

    #region [Private methods]

    /// <summary>
    /// Wraps the list in a ListenersConfiguration, so the add logic above is reused without
    /// changes.
    /// </summary>
    private void AddReceiverToUpdatedEmitters(PortletDto receiver, IEnumerable<ListenerConfiguration> updatedListenersList)
    {
        var updatedListenersConfigurations = new ListenersConfiguration { Listeners = updatedListenersList.ToList() };
        AddReceiversFromListenersConfig(receiver, updatedListenersConfigurations);
    }

    /// <summary>
    /// Removes every receiver entry for receiverId from each listed emitter. Emitters that are no
    /// longer stored are skipped. Update is called, but there is no flush here.
    /// </summary>
    private void RemoveReceiverFromObsoleteEmitters(int receiverId, IEnumerable<ListenerConfiguration> obsoleteListenersList)
    {
        foreach (var listener in obsoleteListenersList)
        {
            var emitterPortlet = portalUnitOfWork.PortletRepository.GetById(listener.From.Id);
            if (emitterPortlet == null)
            {
                continue;
            }

            {
                var emitterConfiguration = GetConfigurationFromString(emitterPortlet.PortletType, emitterPortlet.Configuration);

                emitterConfiguration.ReceiversConfiguration.Receivers.RemoveAll(receiver => receiver.To.Id == receiverId);

                var package = pluginPackageService.GetPluginPackageByCode(emitterPortlet.PortletType);
                emitterPortlet.Configuration = package.SerializeConfigurationObject(emitterConfiguration);

                portalUnitOfWork.PortletRepository.Update(emitterPortlet);
            }
        }
    }

    /// <summary>
    /// Get plugin configuration object from string
    /// </summary>
    private IPluginConfiguration GetConfigurationFromString(string portletType, string configuration)
    {
        // The portlet type is used as the package code, and the configuration format depends on
        // that package.
        var package = pluginPackageService.GetPluginPackageByCode(portletType);
        return package.DeserializeConfigurationObject(configuration);
    }

    /// <summary>
    /// Take plugin configuration object from portlet
    /// </summary>
    private IPluginConfiguration GetConfigurationFromPortletRepository(int id)
    {
        // No null check is made, so the id must belong to a stored portlet.
        var portlet = portalUnitOfWork.PortletRepository.GetById(id);

        portalUnitOfWork.GetSession()?.Evict(portlet);
        return GetConfigurationFromString(portlet.PortletType, portlet.Configuration);

    }


    /// <summary>
    /// Get listeners of the first configuration that are not in the second one
    /// </summary>
    private List<ListenerConfiguration> GetDifferenceFromListenersConfigurations(IPluginConfiguration first, IPluginConfiguration second)
    {
        // Except returns distinct elements, so repeated listeners in the first list show up only
        // once in the result.
        return first.ListenersConfiguration.Listeners.Except(second.ListenersConfiguration.Listeners, listenerConfigurationComparer).ToList();
    }

    private bool IsPortletChanged(DAL.Entities.Portlet oldPortlet, PortletDto newPortlet)
    {
        // Title and unique identifier are the fields copied into receiver entries, so these are
        // the only ones compared.
        return oldPortlet.UniqueIdentifier != newPortlet.UniqueIdentifier || oldPortlet.Title != newPortlet.Title;
    }

    private bool IsReceiverConfigChanged(ReceiverConfiguration receiverConfig, PortletDto newPortlet)
    {
        // Same two fields as IsPortletChanged, but compared against a stored receiver entry
        // instead of the stored portlet.
        return receiverConfig.To.UniqueIdentifier != newPortlet.UniqueIdentifier || receiverConfig.To.Title != newPortlet.Title;
    }
    #endregion
}
