/*
 * Serializable container for a runtime session. It holds the menu configurations, the
 * push-registration flag, nested containers for the session queue, running jobs and suitcases, and
 * lists of execution infos and execution seeds.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using ElbeRix.Framework;
using ElbeRix.Flow.Communication.DC;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Runtime.Packed
{
	public class PackedRuntimeSession : PackingContainer
	{
		public PackedObject<List<SharedMenuConfiguration>> MenuConfigurations { get; set; }
		public PackedBoolean IsRegisteredForPushNotifications { get; set; }
		/// <summary>
		/// Nested PackingContainer values hold their own packed structures, which are kept separate
		/// from the flat packed objects.
		/// </summary>
		public PackingContainer SessionQueue { get; set; }
		public PackingContainer RunningJobs { get; set; }
		public PackingContainer Suitcases { get; set; }
		public PackedObject<List<SharedExecutionInfo>> ExecutionInfos { get; set; }
		public PackedObject<List<SharedExecutionSeed>> ExecutionSeeds { get; set; }
	}
}
