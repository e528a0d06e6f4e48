/*
 * Maps a SharedEvent to and from a row of the DBEvent table, copying id, name, status, timestamp,
 * data and error unchanged in both directions.
 */
using System;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Event
{
    [Table("DBEvent")]
    public class EventRecord
    {
        public EventRecord()
        {
        }

        public static EventRecord FromDomain(SharedEvent ev)
        {
            return new EventRecord
            {
                Id = ev.Id,
                EventName = ev.EventName,
                Status = ev.Status,
                Timestamp = ev.Timestamp,
                Data = ev.Data,
                Error = ev.Error
            };
        }

        public SharedEvent ToDomain() =>
            new SharedEvent(Id, EventName, Status, Timestamp, Data, Error);

        [PrimaryKey]
        public Guid Id { get; set; }

        public string EventName { get; set; }

        /// <summary>
        /// Status and Timestamp are the columns CrudEventSource filters on when it lists, picks,
        /// updates and deletes events, and Id is the key its status updates match on.
        /// </summary>
        public SharedEvent.EventStatus Status { get; set; }

        public DateTime Timestamp { get; set; }

        public string Data { get; set; }

        public string Error { get; set; }
    }
}
