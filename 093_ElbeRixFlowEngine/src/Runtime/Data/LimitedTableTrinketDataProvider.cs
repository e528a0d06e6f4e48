/*
 * Caps another table provider at a fixed number of rows, taken in the inner provider's order. The
 * reported cardinality and every reader it hands out apply the same cap.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// Wraps another table trinket provider, and limits the result to the specified number of rows
    // in the order as the trinket provider gives
    internal class LimitedTableTrinketDataProvider : SecondaryTableTrinketDataProvider
    {
        private readonly int _takeCount;

        public LimitedTableTrinketDataProvider(ITableTrinketDataProvider inner, int takeCount) : base(inner)
        {
            _takeCount = takeCount;
        }

        public override int GetDepth()
        {
            if (!(Inner is SecondaryTableTrinketDataProvider provider))
            {
                return 1;
            }
            return provider.GetDepth() + 1;
        }

        public override async ValueTask<int> GetCardinality()
        {
            // Example: a cap of 10 over 4 inner rows gives 4, and over 25 rows gives 10.
            return Math.Min(_takeCount, await base.GetCardinality());
        }

        public override async ValueTask<ITableTrinketReader> GetReader()
        {
            return CreateLimitedReader(await base.GetReader(), _takeCount);
        }

        public static ITableTrinketReader CreateLimitedReader(ITableTrinketReader reader, int count)
        {
            return new LimitedReader(reader, count);
        }

        // Optimised limited reader
        private class LimitedReader : TableReaderAdapter
        {
            private readonly int _takeCount;
            /// <summary>
            /// Starts at -1 so that the first Read makes it 0, the first row's position.
            /// </summary>
            private int _index = -1;

            public LimitedReader(ITableTrinketReader inner, int takeCount) : base(inner)
            {
                _takeCount = takeCount;
            }

            public override ValueTask<bool> Read()
            {
                _index++;

                // With a cap of 3, the calls at indexes 0 to 2 reach the inner reader, and the
                // fourth returns false without touching it. A cap of 0 or less ends at once.
                if (_index >= _takeCount)
                {
                    return new ValueTask<bool>(false);
                }

                return base.Read();
            }
        }
    }
}
