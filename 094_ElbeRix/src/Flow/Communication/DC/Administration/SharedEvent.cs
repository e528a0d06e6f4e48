/*
 * Records one event run by id, name, timestamp, payload text and error text, with a nested status
 * enum.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedEvent
    {
        public Guid Id { get; set; }
        public string EventName { get; set; }
        public EventStatus Status { get; set; }
        public DateTime Timestamp { get; set; }
        public string Data { get; set; }
        public string Error { get; set; }


        /// <summary>
        /// Leaves Status at New, the enum's zero value.
        /// </summary>
        public SharedEvent() { }

        public enum EventStatus
        {
            New,
            Running,
            Done,
            Failed
        }
    }
}
