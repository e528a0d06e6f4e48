using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// Record of one executed workflow step with its user, times and variable values.
    /// </summary>
    public class SharedWorkflowEvent
    {
        /// <summary>Supposed to uniquely identify this execution step of the workflow. (Guid)</summary>
        public Guid ExecutionIdentity { get; set; }

        public string WorkflowName { get; set; }
        public DateTime TimeStamp { get; set; }
        public string ExecutingUser { get; set; }
        public IEnumerable<KeyValuePair<string, string> > Variables { get; set; } 
        public DateTime StartTime { get; set; }
        /// <summary>
        /// Null when the event belongs to no process.
        /// </summary>
        public Guid? ProcessIdentity { get; set; }
        
        /// <summary>
        /// When set to true, no entry to the sytem history will be written for this event. E.g. start of a workflow process.
        /// </summary>
        public bool SuppressSystemEvent { get; set; }
    }
}
