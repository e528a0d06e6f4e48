/*
 * Carries an event's name, version, author, workflow, login, status, errors and start parameters,
 * each property tagged with a FriendlyName label.
 */
using System;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedEventData
    {
        [FriendlyName("Event name")]
        public string EventName { get; set; }

        /// <summary>
        /// Nullable, so a missing creation date stays null instead of becoming DateTime.MinValue.
        /// </summary>
        [FriendlyName("Creation date")]
        public DateTime? Timestamp { get; set; }

        [FriendlyName("Version")]
        public int Version { get; set; }

        [FriendlyName("Author")]
        public string CreatedBy { get; set; }

        [FriendlyName("Workflow ID")]
        public Guid WorkflowVersionIdentifier { get; set; }

        [FriendlyName("Machine user")]
        public string Login { get; set; }

        /// <summary>
        /// Status is held as free text here, not as the SharedEvent.EventStatus enum.
        /// </summary>
        [FriendlyName("Status")]
        public string Status { get; set; }

        [FriendlyName("Errors")]
        public string Errors { get; set; }

        [FriendlyName("Start parameters")]
        public string StartParameters { get; set; }
    }
}
