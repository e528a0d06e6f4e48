/*
 * Describes a swimlane: a fixed mode and identity plus a growable list of offline datasets.
 * GetTrinkets turns every dataset whose suitcase the context can resolve into a name-keyed trinket
 * space and silently skips the rest. The factory methods create lanes of one mode, each with a
 * fresh identity. Packing stores the mode as its enum name and parses it back case-sensitively on
 * unpack.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using System;


namespace ElbeRix.Flow.Engine.Model
{
    public class Lane : ICanBePacked
    {
        private readonly Guid identity;
        private readonly LaneMode mode;

        private readonly List<OfflineDataset> offlineDatasets = new List<OfflineDataset>();

        public Lane(LaneMode mode)
            : this(mode, Guid.NewGuid()) { }

        public Lane(LaneMode mode, Guid identity)
        {
            this.mode = mode;
            this.identity = identity;
        }

        public bool CanRunOffline
        {
            // True for OfflineOnly and OnlineAndOffline, false for OnlineOnly and Machine.
            get { return Mode == LaneMode.OfflineOnly || Mode == LaneMode.OnlineAndOffline; }
        }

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

        public LaneMode Mode
        {
            get { return mode; }
        }

        public Guid Identity
        {
            get { return identity; }
        }

        public IEnumerable<OfflineDataset> OfflineDatasets
        {
            get { return offlineDatasets; }
        }

        public void AddOfflineDataset(OfflineDataset dataset)
        {
            // No duplicate check is made here. GetTrinkets' ToDictionary throws ArgumentException
            // if two resolvable datasets share a name.
            offlineDatasets.Add(dataset);
        }

        public ITrinketSpace GetTrinkets(IExecutionContext context)
        {
            // Example: a resolvable "orders" dataset and an unresolvable "stock" one give a
            // dictionary holding only "orders", mapped to its resolved suitcase.
            return new TrinketDictionary(OfflineDatasets
                                       .Where(d => context.SuitcaseResolver.CanResolve(d.SuitcaseIdentity))
                                       .ToDictionary(
                                            d => d.Name, 
                                            d => context.SuitcaseResolver.ResolveSuitcase(d.SuitcaseIdentity, context.Treasurer)));
        }

        #region ICanBePacked Members

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedLane
            {
                Mode = mode.ToString(),
                Identity = identity,
                OfflineDatasets = Packer.PackMany(OfflineDatasets.Cast<ICanBePacked>(), packingContext)
            };
        }

        public Lane( PackedLane packed, PackingContext context)
        {
            identity = packed.Identity;
            // With ignoreCase false, the text must match an enum name exactly, otherwise
            // Enum.Parse throws.
            mode = (LaneMode)Enum.Parse(typeof(LaneMode), packed.Mode, false);
            // Replaces the list created by the field initializer with the unpacked datasets.
            offlineDatasets = Unpacker.UnpackMany<OfflineDataset>(packed.OfflineDatasets, context).ToList();
        }
        #endregion
    }
}
