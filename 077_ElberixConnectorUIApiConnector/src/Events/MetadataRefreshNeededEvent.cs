/*
 * Payload-free aggregator event; subscribers react only to its being published.
 */
using Elberix.EventAggregator;

namespace Elberix.Connector.UI.ApiConnector.Events
{
	public class MetadataRefreshNeededEvent : PubSubEvent
	{
	}
}
