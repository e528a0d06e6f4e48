/*
 * Times one operation by start time, elapsed milliseconds, description and identity.
 * InnerOperations nests child reports, so a report can form a tree.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
	
	public class SharedTimeReport
	{
		public DateTime StartTime { get; set; }

        public long ElapsedMilliseconds { get; set; }
		
		public string OperationDescription { get; set; }
		
		public Guid OperationIdentity { get; set; }
		
		public List<SharedTimeReport> InnerOperations { get; set; }
	}
}
