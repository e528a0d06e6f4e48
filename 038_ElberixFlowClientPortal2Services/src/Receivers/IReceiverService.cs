/*
 * Declares keeping receiver links between portlets in step with listeners. Receivers are added
 * from a listener configuration or from a portlet's listeners, updated when that configuration
 * changes, removed when an emitter or receiver portlet is deleted, and cleared by portlet id.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners;

namespace Elberix.Flow.Client.Portal2.Services.Receivers;

public interface IReceiverService
{
	void AddReceiversFromListenersConfig(PortletDto receiverPortlet, ListenersConfiguration listenersConfig);
	void AddReceiversFromPortletListeners(PortletDto portlet);
	void UpdateReceiversForChangedListenersConfiguration(PortletDto portlet);
	void DeleteListenerFromReceivers(PortletDto emitterPortletToBeDeleted);
	void DeleteReceiverFromEmitters(PortletDto receiverPortletToBeDeleted);
	void ClearReceiversConfiguration(int portletId);
}
