/*
 * Binds an event name to a workflow version Guid, a login and start parameter text; with no
 * declared constructor, the Guid starts empty and the strings null.
 */
using System;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedEventConfiguration
    {
        [FriendlyName("Event name")]
        public string EventName { get; set; }

        [FriendlyName("Workflow ID")]
        public Guid WorkflowVersionIdentifier { get; set; }

        [FriendlyName("Login")]
        public string Login { get; set; }

        [FriendlyName("Start parameters")]
        public string StartParameters { get; set; }
    }
}
