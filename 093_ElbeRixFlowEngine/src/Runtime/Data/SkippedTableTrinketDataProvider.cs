using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// Wraps another table trinket provider, and leaves out the specified number of rows at the start
    // in the order as the trinket provider gives
    internal class SkippedTableTrinketDataProvider : SecondaryTableTrinketDataProvider
    {
        private readonly int _skipCount;

        public SkippedTableTrinketDataProvider(ITableTrinketDataProvider inner, int skipCount) : base(inner)
        {
            _skipCount = skipCount;
        }

        public override int GetDepth()
        {
            if (!(Inner is SecondaryTableTrinketDataProvider provider))
            {
                return 1;
            }
            return provider.GetDepth() + 1;
        }

        /// <summary>
        /// Clamped at zero, so skipping more rows than exist gives an empty count.
        /// </summary>
        public override async ValueTask<int> GetCardinality()
        {
            return Math.Max(0, await base.GetCardinality() - _skipCount);
        }

        /// <summary>
        /// Rows are skipped by reading and discarding them; reads past the end just return false.
        /// </summary>
        public override async ValueTask<ITableTrinketReader> GetReader()
        {
            var reader = await base.GetReader();

            for (int i = 0; i < _skipCount; i++)
                await reader.Read();

            return reader;
        }
    }
}
