using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    // A simple concatenation of two SecondaryTableTrinketDataProviders, this is the fall-back implementation for appending providers
    // Note this may not behave as you expect when providers aren't given the same set of fields!
    internal class ConcatenatedTableTrinketDataProvider : SecondaryTableTrinketDataProvider
    {
        private readonly ITableTrinketDataProvider _left;
        private readonly ITableTrinketDataProvider _right;
        private readonly int _childDepth;

        public ConcatenatedTableTrinketDataProvider(ITableTrinketDataProvider left, ITableTrinketDataProvider right) : base(left)
        {
            _left = left;
            _right = right;
            _childDepth = GetChildDepth();
        }

        /// <summary>
        /// Depth of a non-secondary child counts as 1, so two plain providers give a child depth of
        /// 1 and this provider reports 2.
        /// </summary>
        private int GetChildDepth()
        {
            var left = (_left as SecondaryTableTrinketDataProvider)?.GetDepth() ?? 1;
            var right = (_right as SecondaryTableTrinketDataProvider)?.GetDepth() ?? 1;

            return Math.Max(left, right);
        }

        /// Exposed for unit testing purposes
        public static ITableTrinketReader CreateConcatenatedReader(ITableTrinketReader left, ITableTrinketReader right)
        {
            return new ConcatenatedTableTrinketReader(left, right);
        }

        public override async IAsyncEnumerable<Treasure> FindTreasures()
        {
            // Treasures of `left` come first
            await foreach (var treasure in _left.FindTreasures())
            {
                yield return treasure;
            }

            await foreach (var treasure in _right.FindTreasures())
            {
                yield return treasure;
            }
        }

        /// <summary>
        /// Random access through TrinketsAt needs both children to support it.
        /// </summary>
        public override bool SupportsRandomAccess()
        {
            return _left.SupportsRandomAccess() && _right.SupportsRandomAccess();
        }

        public override int GetDepth()
        {
            return _childDepth + 1;
        }
        /// <summary>
        /// Indexes below the left cardinality go to the left provider; the rest are shifted down by
        /// that count, so with 3 left rows index 4 becomes right index 1.
        /// </summary>
        public override async ValueTask<IEnumerable<Trinket>> TrinketsAt(int index)
        {
            // The left cardinality is fetched again on every call, so each random access costs one
            // cardinality query on the left.
            var leftCardinality = await _left.GetCardinality();

            if (index < leftCardinality)
            {
                return await _left.TrinketsAt(index);
            }
            else
            {
                return await _right.TrinketsAt(index - leftCardinality);
            }
        }

        public override async ValueTask<int> GetCardinality()
        {
            var leftCardinality = await _left.GetCardinality();
            var rightCardinality = await _right.GetCardinality();

            return leftCardinality + rightCardinality;
        }

        public override ValueTask<ITableTrinketReader> GetReader()
        {
            return ConcatenatedTableTrinketReader.Create(this);
        }

        private ValueTask<ITableTrinketReader> GetLeftReader()
        {
            return _left.GetReader();
        }

        /// <summary>
        /// The right reader is wrapped so that its fields come in the left provider's field order.
        /// </summary>
        private async ValueTask<ITableTrinketReader> GetRightReader()
        {
            // This is annoying, we need to reorder the right fields to make sure they match the left
            // This *only* matters when we reconstruct the series, everything else works regardless
            var rightReader = await _right.GetReader();

            return new ReorderedReader(rightReader, _left.FieldNames);
        }

        // A table reader concatenation of two other readers
        // Since we iterate left first, this has the god given virtue of *NOT* having to buffer anything
        private class ConcatenatedTableTrinketReader : ITableTrinketReader
        {
            private bool _isLeft;
            private readonly ITableTrinketReader _leftReader;
            private readonly ITableTrinketReader _rightReader;

            public ConcatenatedTableTrinketReader(ITableTrinketReader leftReader, ITableTrinketReader rightReader)
            {
                _isLeft = true;
                _leftReader = leftReader;
                _rightReader = rightReader;
            }

            /// <summary>
            /// The left reader is opened before the right, and both are opened up front even if the
            /// right is never read.
            /// </summary>
            public static async ValueTask<ITableTrinketReader> Create(ConcatenatedTableTrinketDataProvider provider)
            {
                var left = await provider.GetLeftReader();
                var right = await provider.GetRightReader();

                return new ConcatenatedTableTrinketReader(left, right);
            }

            /// <summary>
            /// The cast assumes the current reader is also an ITableTrinketRecord; otherwise it
            /// throws InvalidCastException.
            /// </summary>
            public Trinket this[string fieldName] => ((ITableTrinketRecord)Current)[fieldName];

            public Trinket this[int index] => ((ITableTrinketRecord)Current)[index];

            public IEnumerable<Trinket> Trinkets => Current.Trinkets;

            private ITableTrinketReader Current => _isLeft ? _leftReader : _rightReader;

            /// <summary>
            /// Both readers are disposed, whether or not the right one was ever read.
            /// </summary>
            public void Dispose()
            {
                _leftReader.Dispose();
                _rightReader.Dispose();
            }

            /// <summary>
            /// The first false from the left reader switches to the right for good and reads its
            /// first row in the same call, so no empty row is returned at the join.
            /// </summary>
            public async ValueTask<bool> Read()
            {
                var read = await Current.Read();

                if (_isLeft && !read)
                {
                    _isLeft = false;
                    read = await Current.Read();
                }

                return read;
            }
        }
    }
}
