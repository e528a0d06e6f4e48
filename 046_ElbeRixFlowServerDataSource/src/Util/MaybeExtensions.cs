/*
 * Wraps any value, null included, as a Some Maybe.
 */
namespace ElbeRix.Flow.Server.DataSource.Util
{
    internal static class MaybeExtensions
    {
        public static Maybe<T> ToSome<T>(this T item)
        {
            return new Maybe<T>(item);
        }
    }
}
