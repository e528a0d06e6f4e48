/*
 * Extension methods that read and transform IMaybe values, all resting on its Match and on the
 * Some and None types: IsSome, TryGetValue and Otherwise unwrap a value, Select, Bind, Where and
 * Flatten build a new maybe only from a Some, and the sequence helpers turn a search over items
 * into a maybe. None passes through every transform as None.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Util
{
    public static class MaybeExtensions
    {
        /// <summary>
        /// Wraps the item with no null check of its own, unlike ToMaybe.
        /// </summary>
        public static IMaybe<T> ToSome<T>(this T item) => new Some<T>(item);

        /// <summary>
        /// Null gives None, anything else Some.
        /// </summary>
        public static IMaybe<T> ToMaybe<T>(this T item) => Actually.IfNotNull(item);

        public static IMaybe<string> ToMaybeIfNotEmpty(this string s) => Actually.IfNotNullOrEmpty(s).Then(() => s);

        public static bool IsSome<T>(this IMaybe<T> maybe) => maybe.Match(_ => true, () => false);

        public static bool IsNone<T>(this IMaybe<T> maybe) => !maybe.IsSome();

        /// <summary>
        /// True when the maybe holds a value equal to the given one.
        /// </summary>
        public static bool ValueEquals<T>(this IMaybe<T> maybe, T value) => maybe.Match(v => EqualityComparer<T>.Default.Equals(v, value), () => false);

        /// <summary>
        /// Match alone cannot tell None from a Some holding default(T), so a flag set in the Some
        /// branch records which case ran; Some(0) of int gives true and 0, None gives false and 0.
        /// </summary>
        public static bool TryGetValue<T>(this IMaybe<T> maybe, out T value)
        {
            var found = false;
            value = maybe.Match(v => { found = true; return v; }, () => default(T));
            return found;
        }

        /// <summary>
        /// other is evaluated even for a Some; the Func overload defers costly defaults.
        /// </summary>
        public static T Otherwise<T>(this IMaybe<T> maybe, T other) => maybe.Match(v => v, () => other);

        /// <summary>
        /// other is invoked only on None.
        /// </summary>
        public static T Otherwise<T>(this IMaybe<T> maybe, Func<T> other) => maybe.Match(v => v, other);

        /// <summary>
        /// None becomes an empty array, so callers can enumerate without a null check.
        /// </summary>
        public static IEnumerable<T> OtherwiseEmpty<T>(this IMaybe<IEnumerable<T>> maybe) => maybe.Otherwise(() => Array.Empty<T>());

        /// <summary>
        /// The selector's result is wrapped in Some even when it is null; SelectMaybe turns that
        /// into None.
        /// </summary>
        public static IMaybe<TResult> Select<T, TResult>(this IMaybe<T> maybe, Func<T, TResult> selector) =>
            maybe.Match(v => (IMaybe<TResult>)new Some<TResult>(selector(v)), () => new None<TResult>());

        /// <summary>
        /// Like Select, but a null result gives None.
        /// </summary>
        public static IMaybe<TResult> SelectMaybe<T, TResult>(this IMaybe<T> maybe, Func<T, TResult> selector) =>
            maybe.Bind(v => selector(v).ToMaybe());

        /// <summary>
        /// The binder's maybe is returned as is, so a None from the binder ends the chain.
        /// </summary>
        public static IMaybe<TResult> Bind<T, TResult>(this IMaybe<T> maybe, Func<T, IMaybe<TResult>> binder) =>
            maybe.Match(binder, () => new None<TResult>());

        /// <summary>
        /// The predicate is called only on a Some.
        /// </summary>
        public static IMaybe<T> Where<T>(this IMaybe<T> maybe, Func<T, bool> predicate) =>
            maybe.Bind(v => Actually.If(predicate(v), () => v));

        /// <summary>
        /// Some(Some(x)) gives Some(x); Some(None) and None both give None.
        /// </summary>
        public static IMaybe<T> Flatten<T>(this IMaybe<IMaybe<T>> maybe) => maybe.Bind(inner => inner);

        public static void IfSome<T>(this IMaybe<T> maybe, Action<T> action) => maybe.Switch(action, () => { });

        public static void IfNone<T>(this IMaybe<T> maybe, Action action) => maybe.Switch(_ => { }, action);

        /// <summary>
        /// Exactly one of the two actions runs.
        /// </summary>
        public static void Switch<T>(this IMaybe<T> maybe, Action<T> onSome, Action onNone) =>
            maybe.Match(v => { onSome(v); return true; }, () => { onNone(); return false; });

        /// <summary>
        /// Keeps the values of the items whose chooser gives Some, in order.
        /// </summary>
        public static IEnumerable<TResult> Choose<T, TResult>(this IEnumerable<T> items, Func<T, IMaybe<TResult>> chooser)
        {
            // Lazy: each item's chooser runs once, as enumeration reaches it.
            foreach (var item in items)
            {
                if (chooser(item).TryGetValue(out var value))
                    yield return value;
            }
        }

        public static IMaybe<T> FirstOrNone<T>(this IEnumerable<T> items) => items.FirstOrNone(_ => true);

        /// <summary>
        /// Enumerates only until the first match.
        /// </summary>
        public static IMaybe<T> FirstOrNone<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            foreach (var item in items)
            {
                if (predicate(item))
                    return new Some<T>(item);
            }

            return new None<T>();
        }

        /// <summary>
        /// Walks the whole sequence keeping the latest item; [3, 5, 8] gives Some(8), an empty one
        /// None.
        /// </summary>
        public static IMaybe<T> LastOrNone<T>(this IEnumerable<T> items)
        {
            IMaybe<T> last = new None<T>();
            foreach (var item in items)
                last = new Some<T>(item);
            return last;
        }

        /// <summary>
        /// The position of the first item that matches, counted from 0.
        /// </summary>
        public static IMaybe<int> FirstIndexOrNone<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            // index counts the items passed over; for [a, b, c] with a predicate matching b the
            // result is Some(1).
            var index = 0;
            foreach (var item in items)
            {
                if (predicate(item))
                    return new Some<int>(index);
                index++;
            }

            return new None<int>();
        }

        /// <summary>
        /// The first item is always taken, since TryGetValue fails on None; later items replace it
        /// only when strictly smaller, so [4, 2, 2, 7] keeps the first 2. A single item is never
        /// compared, so Comparer&lt;T&gt;.Default is first used from the second item on.
        /// </summary>
        public static IMaybe<T> MinOrNone<T>(this IEnumerable<T> items)
        {
            IMaybe<T> min = new None<T>();
            foreach (var item in items)
            {
                if (!min.TryGetValue(out var current) || Comparer<T>.Default.Compare(item, current) < 0)
                    min = new Some<T>(item);
            }
            return min;
        }
    }
}
