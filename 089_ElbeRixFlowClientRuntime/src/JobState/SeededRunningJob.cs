/*
 * Extends a running job with the execution seed it was started from, and supplies the key used to
 * match it against received jobs. It can be packed, with the seed stored in its shared form next
 * to the base job's packed fields. It is restored either from that packed form or, through the
 * async Create factory, from a container read by the JSON type converter. Both restore paths
 * rebuild the ExecutionSeed from its shared form using the IPackingKit found in the context.
 */
using ElbeRix.Flow.Client.Runtime.JobState.Packed;
using ElbeRix.Flow.Client.Runtime.JobState.TypeConverters.Containers;
using ElbeRix.Flow.Client.Runtime.Watchable;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime.JobState
{
    public class SeededRunningJob : RunningJob, ICanBePacked, ITypeConvertable
    {
        public SeededRunningJob(
            ExecutionSeed seed,
            Guid executionIdentity,
            Guid? processIdentity,
            IWatcher changeWatcher,
            string title,
            string icon,
            IEnumerable<Guid> suitcaseVersionIdentifiers,
            bool preventGoBack,
            bool preventToPause
            ) : base(
                seed.WorkflowHeader.Identity, 
                seed.WorkflowHeader.Version, 
                executionIdentity, 
                processIdentity, 
                changeWatcher, 
                title, icon, suitcaseVersionIdentifiers, preventGoBack, preventToPause)
        {
            Seed = seed;
        }

        internal ExecutionSeed Seed { get; private set; }
        internal string SeedKey => Seed.Key;

        public override string ReceivedKey => ReceivedJobKey.FromSeed(Seed);

        public PackingContainer Pack(PackingContext packingContext)
        {
            var pack = new PackedSeededRunningJob
            {
                Seed = Seed.Shared
            };

            return pack.WithParent(base.Pack(packingContext));
        }

        public SeededRunningJob(PackedSeededRunningJob packed, PackingContext context) : base(packed.Parent, context)
        {
            // A constructor cannot await, so the async seed creation is run and waited on
            // synchronously here; the base part has already been restored by the time it runs.
            Seed = BlockableTask.Run(async () => await ExecutionSeed.Create(packed.Seed.Thing, context.Peek<IPackingKit>())).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Used by SeededRunningJobTypeConverter. The private constructor restores the base fields
        /// first, and Seed stays null until the awaited creation assigns it; x is not handed out
        /// before then, so SeedKey and ReceivedKey are usable on the returned job.
        /// </summary>
        public static async ValueTask<SeededRunningJob> Create(SharedExecutionSeed seed, RunningJobContainer parentContainer, PackingContext context)
        {
            var x = new SeededRunningJob(parentContainer, context);
            x.Seed = await ExecutionSeed.Create(seed, context.Peek<IPackingKit>());
            return x;
        }

        private SeededRunningJob(RunningJobContainer parentContainer, PackingContext context) : base(parentContainer, context)
        {
        }
    }
}
