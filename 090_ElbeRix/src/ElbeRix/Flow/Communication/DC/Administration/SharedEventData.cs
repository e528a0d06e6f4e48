/*
 * Holds the displayable details of one event definition, each property carrying a
 * SharedFriendlyName caption. Timestamp is nullable, so a missing creation date is null rather
 * than DateTime.MinValue, while Status and Errors are plain strings rather than enum or list
 * values.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedEventData
    {
        [SharedFriendlyName("Event name")]
        public string EventName { get; set; }

        [SharedFriendlyName("Creation date")]
        public DateTime? Timestamp { get; set; }
        
        [SharedFriendlyName("Version")]
        public int Version  { get; set; }

        [SharedFriendlyName("Author")]
        public string CreatedBy { get; set; }

        [SharedFriendlyName("Workflow ID")]
        public Guid WorkflowVersionIdentifier { get; set; }

        [SharedFriendlyName("Machine user")]
        public string Login { get; set; }

        [SharedFriendlyName("Status")]
        public string Status { get; set; }

        [SharedFriendlyName("Errors")]
        public string Errors { get; set; }

        [SharedFriendlyName("Start parameters")]
        public string StartParameters { get; set; }
    }
}
