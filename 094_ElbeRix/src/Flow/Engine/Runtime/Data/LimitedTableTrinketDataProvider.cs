/*
 * Caps a wrapped table at a fixed number of rows. The count is the smaller of the cap and the
 * inner count. The reader stops after the cap without reading further from the inner reader.
 */
using System;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    internal class LimitedTableTrinketDataProvider : SecondaryTableTrinketDataProvider
    {
        private readonly int _takeCount;
        public LimitedTableTrinketDataProvider( ITableTrinketDataProvider inner, int takeCount )
            : base( inner )
        {
            _takeCount = takeCount;
        }

        /// <summary>
        /// With a cap of 5 and 3 inner rows this gives 3; with a cap of 2 it gives 2.
        /// </summary>
        public override int GetCardinality()
        {
            return Math.Min( _takeCount, (base.GetCardinality()) );
        }

        public override ITableTrinketReader GetReader()
        {
            return CreateLimitedReader( base.GetReader(), _takeCount );
        }

        public static ITableTrinketReader CreateLimitedReader( ITableTrinketReader reader, int count )
        {
            return new LimitedReader( reader, count );
        }

        private class LimitedReader : TableReaderAdapter
        {
            int _takeCount;
            /// <summary>
            /// Starts at -1 so that the first Read moves it to 0.
            /// </summary>
            int _index = -1;

            public LimitedReader( ITableTrinketReader inner, int takeCount )
                : base( inner )
            {
                _takeCount = takeCount;
            }

            /// <summary>
            /// With a cap of 2, the first two calls read the inner reader and the third returns
            /// false without touching it. A cap of 0 or less yields no rows.
            /// </summary>
            public override bool Read()
            {
                _index++;
                if (_index >= _takeCount) return false;
                return base.Read();
            }


        }
    }
}
