/*
 * Carries a runtime session in packed form as a PackingContainer subclass. Menu configurations,
 * execution infos and execution seeds are packed lists, and help request statuses are a packed
 * dictionary keyed by Guid. Push registration is a packed boolean.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Packed
{
	public class PackedRuntimeSession : PackingContainer
	{
		PackedObject<List<SharedMenuConfiguration>> menuConfigurations;
		public PackedObject<List<SharedMenuConfiguration>> MenuConfigurations { get => menuConfigurations; set => menuConfigurations = value; }
		PackedBoolean isRegisteredForPushNotifications;
		public PackedBoolean IsRegisteredForPushNotifications { get => isRegisteredForPushNotifications; set => isRegisteredForPushNotifications = value; }
		/// <summary>
		/// The session queue, running jobs and suitcases are kept as generic nested containers, so
		/// their inner layout is not fixed by this class.
		/// </summary>
		PackingContainer sessionQueue;
		public PackingContainer SessionQueue { get => sessionQueue; set => sessionQueue = value; }
		PackingContainer runningJobs;
		public PackingContainer RunningJobs { get => runningJobs; set => runningJobs = value; }
		PackingContainer suitcases;
		public PackingContainer Suitcases { get => suitcases; set => suitcases = value; }
		PackedObject<List<SharedExecutionInfo>> executionInfos;
		public PackedObject<List<SharedExecutionInfo>> ExecutionInfos { get => executionInfos; set => executionInfos = value; }
		PackedObject<List<SharedExecutionSeed>> executionSeeds;
		public PackedObject<List<SharedExecutionSeed>> ExecutionSeeds { get => executionSeeds; set => executionSeeds = value; }
		PackedObject<Dictionary<Guid, SharedHelpRequestStatus>> helpRequestStatuses;
		public PackedObject<Dictionary<Guid, SharedHelpRequestStatus>> HelpRequestStatuses { get => helpRequestStatuses; set => helpRequestStatuses = value; }
	}
}
