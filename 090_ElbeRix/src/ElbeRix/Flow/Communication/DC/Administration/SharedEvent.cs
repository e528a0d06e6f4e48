using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Stored event with processing status, payload and error text.
    /// </summary>
    public class SharedEvent
    {
        public SharedEvent(){}
        public SharedEvent(Guid id, string eventName, EventStatus status, DateTime timeStamp, string data, string error)
        {
            Id = id;
            EventName = eventName;
            Status = status;
            Timestamp = timeStamp;
            Data = data;
            Error = error;
        }
        public Guid Id { get; set; }
        public string EventName { get; set; }
        public EventStatus Status { get; set; }
        public DateTime Timestamp { get; set; }
        public string Data { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// The numbers are fixed explicitly, so stored values keep their meaning if members are
        /// reordered.
        /// </summary>
        public enum EventStatus
        {
            New = 0,
            Running = 1,
            Done = 2,
            Failed = 3,
            /// <summary>
            /// The name the Flow server data source uses for a newly registered event; it is New.
            /// </summary>
            Registered = New,
            /// <summary>
            /// The exporter's name for Done.
            /// </summary>
            Processed = Done,
            /// <summary>
            /// The exporter's name for Running.
            /// </summary>
            Processing = Running
        }
    }
}
