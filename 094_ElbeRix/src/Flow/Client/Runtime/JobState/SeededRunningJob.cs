/*
 * A running job created from an ExecutionSeed, whose workflow header gives the workflow ids. It
 * packs as a PackedSeededRunningJob holding only the seed's shared part, with the base job fields
 * as its Parent.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Client.Runtime.JobState.Packed;

namespace ElbeRix.Flow.Client.Runtime.JobState
{
    public class SeededRunningJob: RunningJob, ICanBePacked
	{
		internal ExecutionSeed Seed { get; private set; }

		internal string SeedKey
		{
			get
			{
				return Seed.Key;
			}
		}

        internal SeededRunningJob(ExecutionSeed seed, Guid executionIdentity, Guid? processIdentity, IJobEnvironment environment, string title, string icon, IEnumerable<Guid> suitcaseVersionIdentifiers)
            : base(seed.WorkflowHeader.Identity, seed.WorkflowHeader.Version, executionIdentity, processIdentity, environment, title, icon, suitcaseVersionIdentifiers)
        {
            Seed = seed;
        }

        public override string ReceivedKey
        {
            get
            {
                // Unlike the base, which returns null, the key here is derived from the seed.
                return ReceivedJobKey.FromSeed(Seed);
            }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            PackedSeededRunningJob packed =
                new PackedSeededRunningJob
                {
                    Seed = Seed.Shared
                };

            return packed.WithParent(base.Pack(packingContext));
        }

        public SeededRunningJob(PackedSeededRunningJob packed, PackingContext context)
            : base(packed.Parent, context)
        {
            // The seed is rebuilt from its shared part with the IPackingKit peeked from the
            // context, which must hold one.
            Seed = new ExecutionSeed(packed.Seed.Thing, context.Peek<IPackingKit>());
        }
    }
}
