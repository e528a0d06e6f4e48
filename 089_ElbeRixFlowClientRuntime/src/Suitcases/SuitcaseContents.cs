/*
 * Pairs a suitcase definition with one downloaded instance and the storage that holds its files.
 * It reports whether every inventory file is stored and whether the fill is older than the update
 * interval. It also unpacks the instance's root trinket on first request and caches it.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Serialization;
using System;
using ElbeRix.Framework.Util;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{
    public class SuitcaseContents
    {
        private readonly SharedSuitcaseInstance instance;
        private readonly SharedSuitcase suitcase;

        private readonly IPersistentStorage storage;
        private readonly IPackingKit packingKit;
        /// <summary>
        /// Set by the first successful GetTrinket; later calls return it whatever arguments they
        /// pass.
        /// </summary>
        private Trinket trinket = null;

        public SuitcaseContents(SharedSuitcase suitcase, SharedSuitcaseInstance instance, IPersistentStorage storage, IPackingKit packingKit)
        {
            this.suitcase = suitcase ?? throw new ArgumentNullException("suitcase");
            this.instance = instance ?? throw new ArgumentNullException("instance");
            this.storage = storage ?? throw new ArgumentNullException("storage");
            this.packingKit = packingKit ?? throw new ArgumentNullException("packingKit");
        }

        internal SharedSuitcaseInstance SharedSuitcaseInstance { get { return instance; } }

        public DateTime FillDate { get { return instance.FillDate; } }

        /// <summary>
        /// True if every entry of the inventory is present in storage.
        /// </summary>
        public bool IsFullyDownloaded
        {
            get
            {
                // Inventory Guids are compared by their short form, the entry names storage uses;
                // an empty inventory counts as fully downloaded.
                return instance.Inventory.All(x => storage.ContainsEntry(x.ToShortGuid()));
            }
        }

        public bool IsExpired
        {
            get
            {
                // An interval of zero or less means never expired. With a 24-hour interval and a
                // fill 30 hours ago, 30 > 24 gives true.
                if (suitcase.UpdateIntervalHours > 0)
                    return DateTime.Now.Subtract(FillDate).TotalHours > suitcase.UpdateIntervalHours;
                else
                    return false;
            }
        }

        #region Parsing
        internal async ValueTask<Trinket> GetTrinket(ITreasurer treasurer, ISQLitePlatform sqlitePlatform)
        {
            // The context receives the packing kit, the treasurer and, only when not null, the
            // SQLite platform before the root trinket data is read.
            return trinket ?? (trinket = await packingKit.CreatePackingContext()
                .Push(packingKit)
                .Push(treasurer)
                .PushIfNotNull(sqlitePlatform)
                .ReadAndUnpackAsync<Trinket>(instance.RootTrinket.Data));
        }
        #endregion
    }
}
