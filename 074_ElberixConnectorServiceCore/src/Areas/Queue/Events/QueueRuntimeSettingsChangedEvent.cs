/*
 * Event carrying QueueRuntimeSettings, with its behaviour inherited from LoggedEvent.
 */
using Elberix.Connector.Service.Core.Areas.Events;
using Elberix.Connector.Service.Core.Areas.Queue.Model;

namespace Elberix.Connector.Service.Core.Areas.Queue.Events;

public class QueueRuntimeSettingsChangedEvent : LoggedEvent<QueueRuntimeSettings>;
