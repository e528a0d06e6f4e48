/*
 * Extension methods over sequences. They cover async projection that awaits one item at a time,
 * joining items into a string, prefix and lexicographic comparison of sequences, key-based
 * equality, index lookups and tree flattening. Distinct, Union and Except share the private
 * GenericEqualityComparer, which turns a key selector into an equality rule. Some helpers are
 * built on others: SelectLeafs uses Flatten, ForEach calls Each, and each shorter ElementsAt or
 * UniqueName overload passes defaults to the full one. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Framework.Util
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Gives a sequence of exactly one element, even when the element is null.
        /// </summary>
        public static IEnumerable<T> One<T>(this T element)
        {
            return Enumerable.Repeat(element, 1);
        }

        /// <summary>
        /// Wraps a single element as a sequence, for use in extension-method chains.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T element)
        {
            // Each enumeration yields the same captured element again.
            yield return element;
        }

        /// <summary>
        /// The selector is awaited for one item at a time, in order.
        /// </summary>
        public static async Task<List<TOut>> SelectAsync<T, TOut>(this IEnumerable<T> items, Func<T, Task<TOut>> selector)
        {
            // An exception from any selector call propagates at once, and the results gathered so
            // far are lost.
            var results = new List<TOut>();
            foreach (var item in items)
                results.Add(await selector(item));
            return results;
        }

        /// <summary>
        /// The selector is awaited for one item at a time; its results are joined in order.
        /// </summary>
        public static async Task<List<TOut>> SelectManyAsync<T, TOut>(this IEnumerable<T> items, Func<T, Task<IEnumerable<TOut>>> selector)
        {
            // AddRange throws ArgumentNullException if a selector returns a null sequence.
            var results = new List<TOut>();
            foreach (var item in items)
                results.AddRange(await selector(item));
            return results;
        }

        /// <summary>
        /// The selector is awaited for one item at a time, in order.
        /// </summary>
        public static async ValueTask<List<TOut>> SelectAsyncValue<T, TOut>(this IEnumerable<T> items, Func<T, ValueTask<TOut>> selector)
        {
            var results = new List<TOut>();
            foreach (var item in items)
                results.Add(await selector(item));
            return results;
        }

        /// <summary>
        /// The action is awaited for one item at a time, in order.
        /// </summary>
        public static async Task ForEachAsync<T>(this IEnumerable<T> items, Func<T, Task> action)
        {
            foreach (var item in items)
                await action(item);
        }

        /// <summary>
        /// The first item the predicate accepts, or the default; items after it are not tested.
        /// </summary>
        public static async Task<T> FirstOrDefaultAsync<T>(this IEnumerable<T> items, Func<T, Task<bool>> predicate)
        {
            // For value types the default is also a legal item, so a matching default-valued item
            // looks the same as no match.
            foreach (var item in items)
                if (await predicate(item))
                    return item;
            return default;
        }

        /// <summary>
        /// Any guards Aggregate, which throws on an empty sequence without a seed. Because
        /// Aggregate starts from the first item, no separator leads: [1,2,3] with "," gives
        /// "1,2,3". The sequence is enumerated twice.
        /// </summary>
        public static string ToString<T>(this IEnumerable<T> items, Func<T, string> selector, string separator)
        {
            return items.Any() ? items.Select(selector).Aggregate((sum, next) => sum + separator + next) : string.Empty;
        }

        public static string ToString<T>(this IEnumerable<T> items, string separator)
        {
            // Calls ToString on each item, so a null item throws NullReferenceException.
            return items.Any() ? items.Select(i => i.ToString()).Aggregate((sum, next) => sum + separator + next) : string.Empty;
        }

        /// <summary>
        /// A matching item that is null counts as absent, so it throws too.
        /// </summary>
        public static T FirstOrThrow<T>(this IEnumerable<T> items, Func<T, bool> predicate, string exceptionMessage) where T : class
        {
            T first = items.FirstOrDefault(predicate);
            if (first == null)
                throw new InvalidOperationException(exceptionMessage);
            return first;
        }

        /// <summary>
        /// True when other is a prefix of items, or equal to it. [1,2,3] against [1,2] is true,
        /// [1,2] against [1,2,3] is false, and an empty other is always true. Items are compared
        /// with Equals on the left element.
        /// </summary>
        public static bool BeginsWith<T>(this IEnumerable<T> items, IEnumerable<T> other)
        {
            var e1 = items.GetEnumerator();
            var e2 = other.GetEnumerator();
            while (e1.MoveNext())
            {
                if (!e2.MoveNext()) return true;
                if (!e1.Current.Equals(e2.Current)) return false;
            }
            // Items ran out, so the result is true only if other has also ended.
            return !e2.MoveNext();
        }

        /// <summary>
        /// Equality and hash code both come from the same key, which keeps them consistent for the
        /// hash-based LINQ set operators. A null key throws NullReferenceException.
        /// </summary>
        private class GenericEqualityComparer<T> : IEqualityComparer<T>
        {
            private readonly Func<T, object> getComparerValue;
            public GenericEqualityComparer(Func<T, object> getComparerValue)
            {
                this.getComparerValue = getComparerValue;
            }
            public bool Equals(T x, T y)
            {
                return getComparerValue(x).Equals(getComparerValue(y));
            }
            public int GetHashCode(T obj)
            {
                return getComparerValue(obj).GetHashCode();
            }
        }

        /// <summary>
        /// Items with equal keys count as duplicates.
        /// </summary>
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> items, Func<T, object> getCompareValue)
        {
            return items.Distinct(new GenericEqualityComparer<T>(getCompareValue));
        }

        public static IEnumerable<T> Union<T>(this IEnumerable<T> items, IEnumerable<T> other, Func<T, object> getCompareValue)
        {
            return items.Union(other, new GenericEqualityComparer<T>(getCompareValue));
        }

        public static IEnumerable<T> ElementsAt<T>(this IEnumerable<T> seq, IEnumerable<int> indices)
        {
            return seq.ElementsAt(indices, x => x);
        }

        /// <summary>
        /// Indices are sorted first, so results follow sequence order, not index order: indices
        /// {3,0} over [a,b,c,d] give a,d. The source is walked once and left as soon as the last
        /// index is served. A duplicate or negative index is never matched, and no index after it
        /// is matched either. Indices past the end are ignored.
        /// </summary>
        public static IEnumerable<TOut> ElementsAt<T, TOut>(this IEnumerable<T> seq, IEnumerable<int> indices, Func<T, TOut> transformation)
        {
            // Starts at -1 so the pre-increment below gives 0 for the first element.
            int i = -1;
            var orderedIndices = indices.OrderBy(x => x);
            // Empty indices give an empty result without touching seq.
            if (!orderedIndices.Any())
                yield break;
            var indexEnumerator = orderedIndices.GetEnumerator();
            indexEnumerator.MoveNext();
            foreach (T x in seq)
            {
                if (++i == indexEnumerator.Current)
                {
                    yield return transformation(x);
                    if (!indexEnumerator.MoveNext())
                        yield break;
                }
            }
        }

        /// <summary>
        /// Returns the smallest free prefix+i with i from 1, scanning existing again for each
        /// candidate. There is no separator, and gaps are filled: with "Item" and "Item2" taken,
        /// the prefix "Item" yields "Item1".
        /// </summary>
        public static string UniqueName<T>(this IEnumerable<T> existing, string prefix, Func<T, string> getName, bool allowWithoutNumber)
        {
            if (allowWithoutNumber && existing.All(x => getName(x) != prefix)) return prefix;
            var i = 1;
            while (existing.Any(x => getName(x) == prefix + i))
                i++;
            return prefix + i;
        }

        public static string UniqueName<T>(this IEnumerable<T> existing, string prefix, Func<T, string> getName)
        {
            return existing.UniqueName(prefix, getName, true);
        }

        // Functional try-catch yield pattern, LINQ-free implementation of Select which provides continued enumeration
        // if / when an exception is encountered on an iteratee.
        public static IEnumerable<TResult> TrySelect<TResult, T>(this IEnumerable<T> seq, Func<T, TResult> selector)
        {
            // Exceptions thrown while moving through seq are not caught, because MoveNext runs
            // outside the try.
            foreach (T t in seq)
            {
                // C# forbids yield return inside a try that has a catch, so the result is stored
                // first and yielded after the block.
                TResult res;
                try
                {
                    res = selector(t);
                }
                catch
                {
                    // The bare catch drops the item for any exception the selector throws.
                    continue;
                }
                yield return res;
            }
        }

        /// <summary>
        /// Zero-based position of the first match, or -1.
        /// </summary>
        public static int FirstIndexWhere<T>(this IEnumerable<T> seq, Predicate<T> pred)
        {
            int i = 0;
            foreach (T t in seq)
            {
                if (pred(t))
                    return i;
                i++;
            }
            return -1;
        }

        public static T GetOrDefault<T>(this IList<T> list, int index)
        {
            // Any index out of range, including a negative one, gives the default instead of
            // throwing.
            return index >= 0 && index < list.Count ? list[index] : default(T);  
        }

        public static int LastIndexWhere<T>(this IEnumerable<T> seq, Predicate<T> pred)
        {
            // Copies the sequence so it can scan backwards; the index is still counted from the
            // start.
            var temp = seq.ToArray();
            for (int i = temp.Length-1; i >= 0; i--)
            {
                if (pred(temp[i]))
                    return i;
            }
            return -1;
        }

        public static int FindIndex<T>(this IEnumerable<T> seq, T obj)
            where T : class
        {
            // Lists use their own IndexOf and its equality rule; other sequences use reference
            // equality through ==.
            if (seq is IList<T>)
                return ((IList<T>)seq).IndexOf(obj);

            int i = 0;
            foreach (T t in seq)
            {
                if (t == obj)
                    return i;
                i++;
            }
            return -1;
        }

        public static IEnumerable<T> Intersections<T>(this IEnumerable<IEnumerable<T>> enumerableList)
        {
            var enumerables = enumerableList as IList<IEnumerable<T>> ?? enumerableList.ToList();
            // Each inner list yields the items that every other list contains, so a shared item
            // appears once per list holding it: [[1,2],[2,3]] gives 2,2. A single list yields all
            // its items, and an empty outer sequence yields nothing.
            return enumerables.Select(enumerable => enumerable as IList<T> ?? enumerable.ToList()).SelectMany(item => item.Where(x => enumerables.ExceptElement(item).All(e=>e.Contains(x))));
        }

        public static IEnumerable<T> ExceptElement<T>(this IEnumerable<T> enumerable, T element)
        {
            // Drops every element equal to element, not just the first, and calls Equals on each
            // element.
            return enumerable.Where(e => !e.Equals(element));
        }

        public static IEnumerable<T> And<T>(this IEnumerable<T> enumerable, T element)
        {
            foreach (var e in enumerable)
                yield return e;
            // Appended lazily after the source has been fully enumerated.
            yield return element;
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            Each(items, action);
        }

        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var x in items)
                action(x);
        }

        public static void Each<T>(this IEnumerable<T> items, Action<T, int> action)
        {
            int i = 0;
            // The index is zero-based.
            foreach (var x in items)
                action(x, i++);
        }

        public static bool MoreThanOne<T>(this IEnumerable<T> items, Func<T, bool> pred)
        {
            // Counts the whole sequence and does not stop at the second match.
            return items.Count(pred) > 1;
        }

        public static int CompareTo<T>(this IEnumerable<T> lhs, IEnumerable<T> rhs, Func<T, T, int> pred) where T : IComparable
        {
            var leftItr = lhs.GetEnumerator();
            var rightItr = rhs.GetEnumerator();
            for (; ; )
            {
                var hasLeft = leftItr.MoveNext();
                var hasRight = rightItr.MoveNext();
                // Since false sorts before true, the sequence that ends first is smaller: [1,2]
                // against [1,2,0] gives -1. When both end together the result is 0.
                var res = hasLeft.CompareTo(hasRight);
                if (res != 0) return res;
                if (!hasLeft || !hasRight) return res;
                // Falls back to the items' IComparable when pred is null.
                res = pred == null ? leftItr.Current.CompareTo(rightItr.Current) : pred(leftItr.Current, rightItr.Current);
                if (res != 0) return res;
            }
        }

        public static IEnumerable<T> Flatten<T>(this IEnumerable<T> e, Func<T, IEnumerable<T>> f)
        {
            // Descendants come before their ancestors, and the given items come last: A with child
            // B with child C gives C,B,A. The result is lazy, so f is called again on each
            // enumeration.
            return e.SelectMany(c => f(c).Flatten(f)).Concat(e);
        }

        public static IEnumerable<T> Except<T>(this IEnumerable<T> source, IEnumerable<T> second, Func<T, object> comparValue)
        {
            // Follows Enumerable.Except, so the result also holds no two source items with the
            // same key.
            return Enumerable.Except(source, second, new GenericEqualityComparer<T>(comparValue));
        }

        public static IEnumerable<T> SelectLeafs<T>(this IEnumerable<T> e, Func<T, IEnumerable<T>> expand)
        {
            // Calls expand again on every flattened item to keep only those with no children.
            return e.Flatten(expand).Where(c => !expand(c).Any());
        }

        public static T NextItemOrNull<T>(this IEnumerable<T> source, T item) where T : class
        {
            var list = source.ToList();
            // An item that is not found gives index -1+1 = 0, so the first element is returned.
            // The last item gives null.
            var idx = list.IndexOf(item) + 1;
            return list.Count <= idx ? default(T) : list[idx];
        }

        public static IOrderedEnumerable<TSource> OrderOrThenBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, bool asc)
        {
            var ordered = source as IOrderedEnumerable<TSource>;
            // A source that is already an ordered sequence gets this key as a secondary ThenBy
            // key; any other source is sorted by it as the primary key.
            if (asc)
                return ordered?.ThenBy(keySelector) ?? source.OrderBy(keySelector);
            return ordered?.ThenByDescending(keySelector) ?? source.OrderByDescending(keySelector);
        }

    }
}
