/*
 * Plain data holder summarising one application: identifier, title, icon name, background color,
 * public property descriptions, and counts of running and overdue instances.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
	public class SharedMonitoringApplication
	{
		public Guid ApplicationIdentifier {get;set;}
		public String IconName {get;set;}
		public String ApplicationTitle {get;set;}
		public SharedPublicPropertyDescription[] PublicPropertyDescriptions {get;set;}
		public String BackgroundColor {get;set;}
		public Int32 RunningInstances {get;set;}
		public Int32 OverdueInstances {get;set;}
	}
}
