/*
 * Stores control selectors as an ordered sequence of buckets, one per group, and presents their
 * concatenation as one read-only list. Positions in the flat list are found by walking the buckets
 * and summing their counts, so indexing, IndexOf and group offsets take time linear in the number
 * of buckets. Changes never touch an instance: ReplaceGroup and UpdateGroup build a new list with
 * the same group order, where only the chosen group gets new selectors and every other group keeps
 * its current ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    /// <summary>
    /// A list of control selectors that is logically grouped, such that one can replace a given
    /// group and maintain the groupings of the rest. This is currently used to group control
    /// selectors based on the controls that generated them, to allow for different generation
    /// strategies and reflowing of grouped selectors without replacement of the entire list.
    /// This is intentionally fully-immutable. Any operations that change the contents of the
    /// list return a new list with the changes.
    /// </summary>
    /// <typeparam name="TGroup">A group identifier</typeparam>
    public class GroupedControlSelectorList<TGroup> : IReadOnlyList<IControlSelector> where TGroup : struct
    {
        private class Bucket
        {
            [NotNull] public TGroup Group { get; }
            [NotNull] public IReadOnlyList<IControlSelector> Selectors { get; }

            public Bucket(TGroup group, [NotNull] IReadOnlyList<IControlSelector> selectors)
            {
                Group = group;
                Selectors = selectors;
            }
        }

        [NotNull] private readonly IReadOnlyList<Bucket> _buckets;

        public GroupedControlSelectorList([NotNull] IEnumerable<TGroup> groups,
            [NotNull] Func<TGroup, IEnumerable<IControlSelector>> getSelectors)
        {
            // Each group's selectors are fetched once, in group order, and copied with ToList, so
            // later changes to the source sequences do not show in this list.
            _buckets = groups.Select(g => new Bucket(g, getSelectors(g).ToList())).ToList();
        }

        [NotNull, ItemNotNull] public IEnumerable<TGroup> Groups => _buckets.Select(b => b.Group);

        /// <exception cref="IndexOutOfRangeException"></exception>
        [NotNull] public IControlSelector this[int index]
        {
            get
            {
                if (index < 0) { throw new IndexOutOfRangeException(); }
                var startPos = 0;
                foreach (var bucket in _buckets)
                {
                    // Example: buckets holding 2, 3 and 1 selectors; for index 4 the first bucket
                    // fails (4 < 2 is false, start becomes 2), then the second matches with 4 - 2
                    // = 2 < 3 and returns its third selector.
                    if (index - startPos < bucket.Selectors.Count)
                    {
                        return bucket.Selectors[index - startPos];
                    }
                    startPos += bucket.Selectors.Count;
                }
                // Reached when index is at least Count, which includes every index on an empty
                // list.
                throw new IndexOutOfRangeException();
            }
        }

        public int Count => _buckets.Sum(b => b.Selectors.Count);
        public IEnumerator<IControlSelector> GetEnumerator() => _buckets.SelectMany(b => b.Selectors).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _buckets.SelectMany(b => b.Selectors).GetEnumerator();

        public IMaybe<int> IndexOf([NotNull] IControlSelector selector)
        {
            var sum = 0;
            foreach (var bucket in _buckets)
            {
                // Selectors are matched with == on the interface type, which is reference
                // equality; the first match in list order wins.
                var index = bucket.Selectors.FirstIndexWhere(s => s == selector);
                if (index < 0)
                {
                    sum += bucket.Selectors.Count;
                    continue;
                }
                return (sum + index).ToSome();
            }
            return Actually.No<int>();
        }

        /// <summary>
        /// Throws InvalidOperationException from First when the group is absent; with a repeated
        /// group, the first bucket is used.
        /// </summary>
        [Pure] [NotNull] private Bucket FindBucket([NotNull] TGroup group) => _buckets.First(b => b.Group.Equals(group));

        [Pure] public int CountForGroup(TGroup group) => FindBucket(group).Selectors.Count;

        /// <summary>
        /// The new list keeps the group order; if the group is absent, selectors is ignored and an
        /// unchanged copy results.
        /// </summary>
        [Pure, NotNull] public GroupedControlSelectorList<TGroup> ReplaceGroup
            (TGroup group, [NotNull] IEnumerable<IControlSelector> selectors) =>
            new GroupedControlSelectorList<TGroup>
                (_buckets.Select(b => b.Group),
                    g => g.Equals(group) ? selectors : FindBucket(g).Selectors);

        [Pure] public IMaybe<TGroup> GroupForSelector([NotNull] IControlSelector selector) =>
            _buckets.FirstOrNone(b => b.Selectors.Contains(selector)).Select(b => b.Group);

        [Pure] public int OffsetForGroup(TGroup group) => CountPreceding(group);

        [Pure] [NotNull] public IReadOnlyList<IControlSelector> SelectorsForGroup(TGroup group) => FindBucket(group).Selectors;

        [Pure] [NotNull] public GroupedControlSelectorList<TGroup> UpdateGroup
            (TGroup group, int start, int count, [NotNull] IEnumerable<IControlSelector> newSelectors) =>
            new GroupedControlSelectorList<TGroup>
                (_buckets.Select(b => b.Group),
                    g => g.Equals(group)
                        ? FindBucket(g).Selectors.ReplacingRange(start, count, newSelectors)
                        : FindBucket(g).Selectors);

        /// <summary>
        /// For an absent group, TakeWhile runs over every bucket, so the result equals Count; with
        /// buckets of 2, 3 and 1, the third group's offset is 5.
        /// </summary>
        private int CountPreceding([NotNull] TGroup group) =>
            _buckets.TakeWhile(b => !b.Group.Equals(group)).Sum(b => b.Selectors.Count);
    }
}
