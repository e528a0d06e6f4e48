/*
 * Pub/sub event type whose payload is a single LogEntryBase.
 */
using Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.DBModel;

using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.Events;

public class LogAddedEvent : PubSubEvent<LogEntryBase> { }
