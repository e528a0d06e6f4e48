/*
 * Event type whose payload is QueueLengthChanged; it adds no members to LoggedEvent.
 */
using Elberix.Connector.Service.Core.Areas.Events;

namespace Elberix.Connector.Service.Core.Areas.Queue.Events
{
    public class QueueLengthChangedEvent : LoggedEvent<QueueLengthChanged>
    {
    }
}
