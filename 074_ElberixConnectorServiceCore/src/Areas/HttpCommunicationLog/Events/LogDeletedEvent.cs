/*
 * Pub/sub event whose payload is a LogEntryBase; LogEntryRepository publishes it after a single
 * delete is saved.
 */
using Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.DBModel;

using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.Events;

public class LogDeletedEvent : PubSubEvent<LogEntryBase> { }
