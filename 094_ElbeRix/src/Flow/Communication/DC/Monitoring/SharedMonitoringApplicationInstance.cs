/*
 * Describes one application instance: identifier, start time, an end time that is null when
 * absent, and public property values, whose map the constructor creates empty.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
	public class SharedMonitoringApplicationInstance
	{
		public SharedMonitoringApplicationInstance()
		{
			this.PublicProperties = new Dictionary<string, String>();
		}
		public String InstanceIdenfier {get;set;}
		public Dictionary<string, String> PublicProperties {get;set;}
		public DateTime StartTime {get;set;}
		public DateTime? EndTimeOrNull {get;set;}
	}
}
