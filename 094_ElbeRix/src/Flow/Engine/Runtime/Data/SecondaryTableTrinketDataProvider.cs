/*
 * Base for providers that wrap another provider. Each member forwards to Inner, so a subclass
 * overrides only what it changes, such as the reader or the row count.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    internal abstract class SecondaryTableTrinketDataProvider : ITableTrinketDataProvider
    {

        public SecondaryTableTrinketDataProvider( ITableTrinketDataProvider inner )
        {
            Inner = inner;
        }

        protected ITableTrinketDataProvider Inner { get; private set; }

        #region DataSource Members

        public virtual IEnumerable<string> FieldNames
        {
            get { return Inner.FieldNames; }
        }

        public virtual IEnumerable<Treasure> FindTreasures()
        {
            return Inner.FindTreasures();
        }

        /// <summary>
        /// A subclass that drops or adds rows must override this as well; otherwise the inner count
        /// is reported.
        /// </summary>
        public virtual int GetCardinality()
        {
            return Inner.GetCardinality();
        }

        /// <summary>
        /// Subclasses call this base version to get the inner reader and then wrap it.
        /// </summary>
        public virtual ITableTrinketReader GetReader()
        {
            return Inner.GetReader();
        }

        public virtual bool SupportsRandomAccess()
        {
            return Inner.SupportsRandomAccess();
        }

        public virtual IEnumerable<Trinket> TrinketsAt( int index )
        {
            return Inner.TrinketsAt( index );
        }

        #endregion
    }
}
