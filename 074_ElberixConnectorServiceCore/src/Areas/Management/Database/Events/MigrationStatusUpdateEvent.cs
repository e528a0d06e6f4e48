/*
 * Declares a pub-sub event whose payload pairs a text message with an integer row.
 */
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Events;

public class MigrationStatusUpdateEvent : PubSubEvent<MigrationStatusUpdatePayload>
{
}

public class MigrationStatusUpdatePayload
{
    public string Message { get; set; }
    public int Row { get; set; }
}
