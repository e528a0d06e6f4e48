using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
	
	/// <summary>
	/// An event raised by a workflow run, carrying who ran it, when, and the run's variables.
	/// </summary>
	public class SharedWorkflowEvent
	{
		/// <summary>
		/// The human-readable name of the workflow that produced the event.
		/// </summary>
		
		public string WorkflowName { get; set; }

        /// <summary>
        /// A timestamp indicating when the event was generated.
        /// </summary>
        
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// The name of the user that caused this workflow to run.
        /// </summary>
        
        public string ExecutingUser { get; set; }

        /// <summary>
        /// The workflow's variables as name and value string pairs. More than one pair may share a
        /// name.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Variables { get; set; }

        /// <summary>
        /// Kept apart from TimeStamp, which records when the event was generated rather than when
        /// the run began.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// If specified the workflow engine will use this value to create a link to the process instance that the event was generated from.
        /// </summary>
        
        public Guid? ProcessIdentity { get; set; }

        /// <summary>
        /// Carries a flag telling the receiver whether to suppress the system event.
        /// </summary>
        public bool SuppressSystemEvent { get; set; }
	}
}
