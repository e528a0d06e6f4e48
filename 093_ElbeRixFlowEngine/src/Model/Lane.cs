/*
 * Describes a lane: an execution mode, a Guid identity and a list of offline datasets. At run time
 * the lane turns the datasets whose suitcases the context can resolve into a trinket space keyed
 * by dataset name. Packing stores the mode as its enum name and the unpacking constructor parses
 * it back.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Extensions;

namespace ElbeRix.Flow.Engine.Model
{
    public class Lane : ICanBePacked, ITypeConvertable
    {
        readonly Guid identity;
        readonly LaneMode mode;
        readonly List<OfflineDataset> offlineDatasets = new List<OfflineDataset>();

        /// <summary>
        /// Every call gets a fresh Guid from Guid.NewGuid, so two lanes built this way never share
        /// an identity.
        /// </summary>
        public Lane(LaneMode mode) : this(mode, Guid.NewGuid()) { }

        public Lane(LaneMode mode, Guid identity)
        {
            this.mode = mode;
            this.identity = identity;
        }

        /// <summary>
        /// Convenience method, return true if the task can be run handled by the client when offline
        /// </summary>
        public bool CanRunOffline => Mode == LaneMode.OfflineOnly || Mode == LaneMode.OnlineAndOffline;

        public bool IsMachineLane => Mode == LaneMode.Machine;

        /// <summary>
        /// Each factory goes through the single-argument constructor, so each call yields a lane
        /// with a new identity.
        /// </summary>
        public static Lane OnlineOnly()
        {
            return new Lane(LaneMode.OnlineOnly);
        }

        public static Lane OfflineOnly()
        {
            return new Lane(LaneMode.OfflineOnly);
        }

        public static Lane Machine()
        {
            return new Lane(LaneMode.Machine);
        }

        public LaneMode Mode => mode;

        public Guid Identity => identity;

        public IEnumerable<OfflineDataset> OfflineDatasets => offlineDatasets;

        /// <summary>
        /// There is no duplicate check, so the same dataset can be added more than once.
        /// </summary>
        public void AddOfflineDataset(OfflineDataset dataset)
        {
            offlineDatasets.Add(dataset);
        }

        /// <summary>
        /// Datasets whose suitcase identity the resolver cannot resolve are dropped before
        /// resolution. Each remaining one is resolved with the context's Treasurer and keyed by its
        /// Name, and the awaited dictionary is wrapped in a TrinketDictionary.
        /// </summary>
        public async ValueTask<ITrinketSpace> GetTrinkets(IExecutionContext context)
        {
            return new TrinketDictionary(await OfflineDatasets
                .Where(d => context.SuitcaseResolver.CanResolve(d.SuitcaseIdentity))
                .ToDictionaryAsyncValue(
                    d => d.Name, 
                    d => context.SuitcaseResolver.ResolveSuitcase(d.SuitcaseIdentity, context.Treasurer)));
        }

        #region Pack/Unpack
        public PackingContainer Pack(PackingContext packingContext)
        {
            // Mode is stored as its enum name, for example "Machine", which the unpacking
            // constructor turns back with Enum.Parse.
            return new PackedLane()
            {
                Mode = mode.ToString(),
                Identity = identity,
                OfflineDatasets = OfflineDatasets.Cast<ICanBePacked>().PackMany(packingContext)
            };
        }

        public Lane(PackedLane packed, PackingContext context)
        {
            identity = packed.Identity;
            // Enum.Parse is case-sensitive here and throws when the stored string is not a
            // LaneMode name.
            mode = (LaneMode)Enum.Parse(typeof(LaneMode), packed.Mode);
            // The unpacked list replaces the one created by the field initializer.
            offlineDatasets = packed.OfflineDatasets.UnpackMany<OfflineDataset>(context).ToList();
        }
        #endregion
    }
}
