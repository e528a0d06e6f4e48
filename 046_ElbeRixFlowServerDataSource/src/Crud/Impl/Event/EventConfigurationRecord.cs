/*
 * Maps a SharedEventConfiguration to and from a row of the DBEventConfiguration table, copying the
 * event name, workflow version identifier, login and start parameters field for field in both
 * directions.
 */
using System;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Event
{
    [Table("DBEventConfiguration")]
    public class EventConfigurationRecord
    {
        public EventConfigurationRecord()
        {
        }

        public static EventConfigurationRecord FromDomain(SharedEventConfiguration ev)
        {
            return new EventConfigurationRecord
            {
                EventName = ev.EventName,
                WorkFlowVersionIdentifier = ev.WorkflowVersionIdentifier,
                Login = ev.Login,
                StartParameters = ev.StartParameters
            };
        }

        public SharedEventConfiguration ToDomain() =>
            new SharedEventConfiguration(EventName, WorkFlowVersionIdentifier, Login, StartParameters);

        /// <summary>
        /// EventName is the key, so each event name holds at most one configuration row, and an
        /// insert-or-replace with the same name overwrites it.
        /// </summary>
        [PrimaryKey]
        public string EventName { get; set; }

        public Guid WorkFlowVersionIdentifier { get; set; }

        public string Login { get; set; }

        public string StartParameters { get; set; }
    }
}
