/*
 * Plain holder for the parts of a runtime session: menu configurations, push registration flag,
 * queue, job states, suitcases, execution seeds and execution infos. Setters are internal, so only
 * this assembly fills it.
 */
using ElbeRix.Flow.Client.Runtime.Queue;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Communication.DC;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Runtime.TypeConverters.Containers
{
	public class RuntimeSessionContainer
	{
		public List<SharedMenuConfiguration> MenuConfigurations { get; internal set; }
		public bool IsRegisteredForPushNotifications { get; internal set; }
		public RuntimeSessionQueue Queue { get; internal set; }
		public JobState.TypeConverters.Containers.JobStateContainerContainer JobStateContainerContainer { get; internal set; }
		public SuitcaseCollection Suitcases { get; internal set; }
		public IEnumerable<SharedExecutionSeed> ExecutionSeeds { get; internal set; }
		public IEnumerable<SharedExecutionInfo> ExecutionInfos { get; internal set; }
	}
}
