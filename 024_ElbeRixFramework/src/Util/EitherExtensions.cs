namespace ElbeRix.Framework.Util
{
    public static class EitherExtensions
    {
        /// <summary>
        /// Some with the first case's value, or None when the second case is held.
        /// </summary>
        public static IMaybe<T1> Left<T1, T2>(this IEither<T1, T2> either) =>
            either.Match(l => (IMaybe<T1>)new Some<T1>(l), _ => new None<T1>());

        /// <summary>
        /// Some with the second case's value, or None when the first case is held.
        /// </summary>
        public static IMaybe<T2> Right<T1, T2>(this IEither<T1, T2> either) =>
            either.Match(_ => (IMaybe<T2>)new None<T2>(), r => new Some<T2>(r));
    }
}
