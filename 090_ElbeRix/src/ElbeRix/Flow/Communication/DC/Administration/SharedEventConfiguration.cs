/*
 * Links an event name to a workflow version, a login and start parameters, with a
 * SharedFriendlyName caption on each property. The four-argument constructor assigns all four; the
 * parameterless one leaves the strings null and WorkflowVersionIdentifier as Guid.Empty.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    using System;
    
    public class SharedEventConfiguration
    {
        public SharedEventConfiguration() { }

        public SharedEventConfiguration(string eventName, Guid workflowVersionIdentifier, string login, string startParameters)
        {
            EventName = eventName;
            WorkflowVersionIdentifier = workflowVersionIdentifier;
            Login = login;
            StartParameters = startParameters;
        }

        [SharedFriendlyName("Event name")]
        public string EventName { get; set; }
        
        [SharedFriendlyName("Workflow ID")]
        public Guid WorkflowVersionIdentifier { get; set; }
        
        [SharedFriendlyName("Login")]
        public string Login { get; set; }
        
        [SharedFriendlyName("Start parameters")]
        public string StartParameters { get; set; }
    }
}
