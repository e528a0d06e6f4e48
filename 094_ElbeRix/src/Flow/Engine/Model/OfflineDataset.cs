/*
 * Holds an immutable pair of a dataset name and a suitcase Guid, and packs it into
 * PackedOfflineDataset and back.
 */
using System;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	public class OfflineDataset : ICanBePacked
	{
		private readonly string name;
		private readonly Guid suitcaseIdentity;

		public OfflineDataset(string name, Guid suitcaseIdentity)
		{
			this.name = name;
			this.suitcaseIdentity = suitcaseIdentity;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public Guid SuitcaseIdentity
		{
			get
			{
				return suitcaseIdentity;
			}
		}


		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedOfflineDataset
			{
				Name = Name,
				SuitcaseIdentifier = SuitcaseIdentity
			};
		}

		/// <summary>
		/// The packed field is named SuitcaseIdentifier while the property is SuitcaseIdentity, so
		/// Pack and this constructor must keep that mapping in step.
		/// </summary>
		public OfflineDataset(PackedOfflineDataset packed, PackingContext context)
		{
			name = packed.Name;
			suitcaseIdentity = packed.SuitcaseIdentifier;
		}
	}
}
