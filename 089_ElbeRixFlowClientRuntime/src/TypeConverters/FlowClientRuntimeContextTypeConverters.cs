/*
 * Builds the JSON type converter resolver for the runtime's persisted types. These are the
 * session, the running job kinds and their container, the queue item kinds with bucket and queue,
 * and the suitcase collection. The client context's default resolver is chained in as a
 * sub-resolver, so the converters it holds are reachable through this one too.
 */
using ElbeRix.Flow.Client.Runtime.JobState.TypeConverters;
using ElbeRix.Flow.Client.Runtime.Queue.TypeConverters;
using ElbeRix.Flow.Client.Runtime.Suitcases.TypeConverters;
using ElbeRix.Flow.Client.TypeConverters;
using ElbeRix.Framework.Json.Manual;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Client.Runtime.TypeConverters
{
	public static class FlowClientRuntimeContextTypeConverters
	{
		/// <summary>
		/// A static initializer, so GetDefaultResolver runs once and every caller shares the same
		/// instance. All registrations are therefore made inside it.
		/// </summary>
		public static ITypeConverterResolver DefaultResolver { get; } = GetDefaultResolver();

		private static ITypeConverterResolver GetDefaultResolver()
		{
			var resolver = new JsonTypeConverterResolver();

			resolver.RegisterTypeConverter( typeof(RuntimeSession), new RuntimeSessionTypeConverter() );
			resolver.RegisterTypeConverter( typeof(JobState.SeededRunningJob), new SeededRunningJobTypeConverter() );
			resolver.RegisterTypeConverter( typeof(JobState.SubWorkflowRunningJob), new SubWorkflowRunningJobTypeConverter() );
			resolver.RegisterTypeConverter( typeof(JobState.LocallyStartedRunningJob), new LocallyStartedRunningJobTypeConverter() );
			resolver.RegisterTypeConverter( typeof(JobState.PickedUpRunningJob), new PickedUpRunningJobTypeConverter() );
			resolver.RegisterTypeConverter( typeof(JobState.JobStateContainer), new JobStateContainerTypeConverter() );
			resolver.RegisterTypeConverter( typeof(Queue.FinishHandoverQueueItem), new FinishHandoverQueueItemTypeConverter() );
			resolver.RegisterTypeConverter( typeof(Queue.HandoverQueueItem), new HandoverQueueItemTypeConverter() );
			resolver.RegisterTypeConverter( typeof(Queue.HistoricalQueueItem), new HistoricalQueueItemTypeConverter() );
			resolver.RegisterTypeConverter( typeof(Queue.LogPointQueueItem), new LogPointQueueItemTypeConverter() );
			resolver.RegisterTypeConverter( typeof(Queue.QueueBucket), new QueueBucketTypeConverter() );
			resolver.RegisterTypeConverter( typeof(Queue.RuntimeSessionQueue), new RuntimeSessionQueueTypeConverter() );
			resolver.RegisterTypeConverter( typeof(Queue.StartProcessQueueItem), new StartProcessQueueItemTypeConverter() );
			resolver.RegisterTypeConverter( typeof(Suitcases.SuitcaseCollection), new SuitcaseCollectionTypeConverter() );
			resolver.RegisterSubResolver( FlowClientContextTypeConverters.DefaultResolver );

			return resolver;
		}
	}
}
