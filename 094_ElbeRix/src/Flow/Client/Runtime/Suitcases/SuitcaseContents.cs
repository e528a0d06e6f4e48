/*
 * Wraps one downloaded suitcase instance together with the storage that holds its files. It
 * reports whether every listed file is present and whether the fill is older than the suitcase's
 * refresh interval. It also unpacks the root trinket on first request and caches it. The trinket
 * is read from the instance's embedded data through a packing context that carries the packing
 * kit, the treasurer and, when given, the SQLite platform.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{
	public class SuitcaseContents
	{
		private readonly SharedSuitcaseInstance instance;
		private readonly SharedSuitcase suitcase;
		private readonly IPersistentStorage storage;
		private readonly IPackingKit packingKit;
		private Trinket trinket;
		
		internal SuitcaseContents(SharedSuitcase suitcase, SharedSuitcaseInstance instance, IPersistentStorage storage, IPackingKit packingKit)
		{
			if (suitcase == null)
				throw new ArgumentNullException("suitcase");
			if (instance == null)
				throw new ArgumentNullException("instance");
			if (storage == null)
				throw new ArgumentNullException("storage");
			if (packingKit == null)
				throw new ArgumentNullException("packingKit");

			this.suitcase = suitcase;
			this.instance = instance;
			this.storage = storage;
			this.packingKit = packingKit;
		}

		internal SharedSuitcaseInstance SharedSuitcaseInstance
		{
			get { return this.instance; }
		}

		public DateTime FillDate
		{
			get { return this.instance.FillDate; }
		}

		public bool IsFullyDownloaded
		{
			get
			{
				// Each inventory Guid is looked up under its short-guid form, the same key the
				// download writes. An empty inventory yields true.
				return this.instance.Inventory.All(x => this.storage.ContainsEntry(x.ToShortGuid()));
			}
		}

		public bool IsExpired
		{
			// An interval of zero or less means the contents never expire. For example, an
			// interval of 24 and a fill 25 hours ago gives 25 > 24, so the result is expired. The
			// age is measured against local time.
			get { return suitcase.UpdateIntervalHours > 0 ? DateTime.Now.Subtract(FillDate).TotalHours > suitcase.UpdateIntervalHours : false; }
		}

		internal Trinket GetTrinket(ITreasurer treasurer, ISQLitePlatform sqlitePlatform)
		{
			// Once a trinket is cached, later calls ignore their arguments, so a different
			// treasurer or platform passed afterwards has no effect.
			if (this.trinket == null)
				this.trinket = 
					this.packingKit.CreatePackingContext()
						.Push(packingKit)
						.Push(treasurer)
						.PushIfNotNull(sqlitePlatform)
						.ReadAndUnpack<Trinket>(this.instance.RootTrinket.Data);

			return this.trinket;
		}
	}
}
