namespace ElbeRix.Framework.Util
{
    /// <summary>
    /// Maybe, Either and sequence helpers the client presenters (041) call.
    /// </summary>
    public static class PresenterHelperExtensions
    {
        public static IMaybe<T> IfNotNull<T>(this T item) => Actually.IfNotNull(item);

        public static async Task<TResult> Select<T, TResult>(this Task<T> task, Func<T, TResult> selector) =>
            selector(await task);

        /// <summary>
        /// Runs Success or Failure with the result's data.
        /// </summary>
        public static void Handle<TSuccess, TFailure>(this Result<TSuccess, TFailure> result, Action<TSuccess> Success,
            Action<TFailure> Failure) => result.Switch(Success, Failure);

        public static IMaybe<T> FromNullable<T>(this T? value) where T : struct => Actually.FromNullable(value);

        /// <summary>
        /// Runs the action for each item in turn, awaiting each before the next.
        /// </summary>
        public static async Task ForEachAsyncValueTask<T>(this IEnumerable<T> items, Func<T, ValueTask> action)
        {
            foreach (var item in items) await action(item);
        }

        /// <summary>
        /// The selected text, or an empty string for none.
        /// </summary>
        public static string SelectOrEmpty<T>(this IMaybe<T> maybe, Func<T, string> selector) => maybe.Match(selector, () => string.Empty);

        public static IEnumerable<TResult> SelectOrEmpty<T, TResult>(this IMaybe<T> maybe, Func<T, IEnumerable<TResult>> selector) =>
            maybe.Match(selector, Enumerable.Empty<TResult>);

        public static IEnumerable<T> ToEnumerable<T>(this IMaybe<T> maybe) => maybe.Match(v => new[] { v }, Array.Empty<T>);

        public static int SelectOrZero<T>(this IMaybe<T> maybe, Func<T, int> selector) => maybe.Match(selector, () => 0);

        public static bool SelectOrFalse<T>(this IMaybe<T> maybe, Func<T, bool> selector) => maybe.Match(selector, () => false);

        public static T OtherwiseNew<T>(this IMaybe<T> maybe) where T : new() => maybe.Match(v => v, () => new T());

        /// <summary>
        /// Two values are equal when both are none, or both hold equal values.
        /// </summary>
        public static bool ValueEquals<T>(this IMaybe<T> maybe, IMaybe<T> other) =>
            maybe.Match(v => other.ValueEquals(v), other.IsNone);

        public static Either<TResult1, TResult2> Bimap<T1, T2, TResult1, TResult2>(this IEither<T1, T2> either,
            Func<T1, TResult1> left, Func<T2, TResult2> right) =>
            either.Match(l => new Either<TResult1, TResult2>(left(l)), r => new Either<TResult1, TResult2>(right(r)));

        public static void Switch<T1, T2>(this IEither<T1, T2> either, Action<T1> first, Action<T2> second) =>
            either.Match(v => { first(v); return true; }, v => { second(v); return true; });

        public static void Switch<T1, T2, T3>(this IEither<T1, T2, T3> either, Action<T1> first, Action<T2> second,
            Action<T3> third) =>
            either.Match(v => { first(v); return true; }, v => { second(v); return true; }, v => { third(v); return true; });

        public static void Switch<T1, T2, T3, T4>(this IEither<T1, T2, T3, T4> either, Action<T1> first,
            Action<T2> second, Action<T3> third, Action<T4> fourth) =>
            either.Match(v => { first(v); return true; }, v => { second(v); return true; },
                v => { third(v); return true; }, v => { fourth(v); return true; });

        /// <summary>
        /// Cuts the sequence into chunks of the given size; the last one may be shorter.
        /// </summary>
        public static IEnumerable<IReadOnlyList<T>> Split<T>(this IEnumerable<T> items, int size) =>
            items.Select((item, index) => (item, index)).GroupBy(x => x.index / size, x => x.item).Select(g => (IReadOnlyList<T>)g.ToList());

        /// <summary>
        /// Cuts the sequence into runs of neighbours that belong together.
        /// </summary>
        public static IEnumerable<IReadOnlyList<T>> Split<T>(this IEnumerable<T> items, Func<T, T, bool> belongTogether)
        {
            var run = new List<T>();
            foreach (var item in items)
            {
                if (run.Count > 0 && !belongTogether(run[^1], item))
                {
                    yield return run;
                    run = new List<T>();
                }

                run.Add(item);
            }

            if (run.Count > 0) yield return run;
        }

        /// <summary>
        /// Puts a header before each run of items with the same key; with headerBeforeFirst false
        /// the first run has none, so headers only separate the runs.
        /// </summary>
        public static IEnumerable<IEither<T, THeader>> WithGroups<T, TKey, THeader>(this IEnumerable<T> items,
            Func<T, TKey> key, Func<T, THeader> header, bool headerBeforeFirst)
        {
            var first = true;
            TKey current = default;
            foreach (var item in items)
            {
                var itemKey = key(item);
                if (first ? headerBeforeFirst : !EqualityComparer<TKey>.Default.Equals(current, itemKey))
                    yield return new Either<T, THeader>(header(item));
                first = false;
                current = itemKey;
                yield return new Either<T, THeader>(item);
            }
        }
    }
}
