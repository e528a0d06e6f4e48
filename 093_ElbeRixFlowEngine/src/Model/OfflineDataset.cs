/*
 * Pairs a dataset name with the Guid of the suitcase holding its data; a lane uses the name as the
 * trinket key and the Guid to resolve the suitcase. Packing maps SuitcaseIdentity to the packed
 * SuitcaseIdentifier field, and the unpacking constructor maps it back.
 */
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Framework.Serialization;
using System;

namespace ElbeRix.Flow.Engine.Model
{
    public class OfflineDataset : ICanBePacked, ITypeConvertable
    {
        readonly string name;
        readonly Guid suitcaseIdentity;

        public OfflineDataset(string name, Guid suitcaseIdentity)
        {
            this.name = name;
            this.suitcaseIdentity = suitcaseIdentity;
        }

        public string Name => name;
        public Guid SuitcaseIdentity => suitcaseIdentity;

        #region Pack/Unpack
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedOfflineDataset()
            {
                Name = Name,
                SuitcaseIdentifier = SuitcaseIdentity,
            };
        }

        /// <summary>
        /// The packing context is not used; both values are copied straight from the packed form.
        /// </summary>
        public OfflineDataset(PackedOfflineDataset packed, PackingContext context)
        {
            name = packed.Name;
            suitcaseIdentity = packed.SuitcaseIdentifier;
        }
        #endregion
    }
}
