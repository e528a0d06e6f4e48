/*
 * Wraps another table provider so that its readers yield only the rows for which an async
 * predicate holds. Each new reader gets one scope, which the scope function builds from that
 * reader, and the predicate runs on that same scope for every row. The scope therefore has to look
 * at the reader's current row rather than a copy. Counting rows takes a full filtered scan, and
 * random access is not offered.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    internal class FilteredTableTrinketDataProvider<T> : SecondaryTableTrinketDataProvider
    {
        private readonly Func<ITableTrinketReader, T> _scopeFunc;
        private readonly Func<T, ValueTask<bool>> _predicate;

        public FilteredTableTrinketDataProvider(ITableTrinketDataProvider inner, Func<ITableTrinketReader, T> scopeFunc, Func<T, ValueTask<bool>> predicate) : base(inner)
        {
            _scopeFunc = scopeFunc;
            _predicate = predicate;
        }

        public override async ValueTask<ITableTrinketReader> GetReader()
        {
            var reader = await base.GetReader();
            // The scope is built once per reader, before any row is read, and the lambda below
            // reuses it for every row.
            var scope = _scopeFunc(reader);

            return new FilteredReader(reader, () => _predicate(scope));
        }

        public override async ValueTask<int> GetCardinality()
        {
            // This is a bit scary - we need to perform the filtering operation to figure out the real cardinality of a filtered provider
            var count = 0;
            using var reader = await GetReader();
            while (await reader.Read())
            {
                count++;
            }
            return count;
        }

        public override bool SupportsRandomAccess()
        {
            return false;
        }

        public override int GetDepth()
        {
            if (!(Inner is SecondaryTableTrinketDataProvider provider))
            {
                return 1;
            }
            return provider.GetDepth() + 1;
        }

        private class FilteredReader : TableReaderAdapter
        {
            private readonly Func<ValueTask<bool>> _predicate;

            public FilteredReader(ITableTrinketReader reader, Func<ValueTask<bool>> predicate) : base(reader)
            {
                _predicate = predicate;
            }

            public override async ValueTask<bool> Read()
            {
                // Keeps reading past rejected rows, and returns false only once the inner reader
                // runs out.
                while (await base.Read())
                {
                    if (await _predicate())
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
