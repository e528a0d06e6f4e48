/*
 * Maps a nullable value type through a function, passing null through unchanged.
 */
namespace ElbeRix.Framework.Extensions;

public static class NullableExtensions
{
    public static TOut? Select<TIn, TOut>(this TIn? n, Func<TIn, TOut> f) where TIn : struct where TOut : struct =>
        n is TIn nn ? f(nn) : null;
}
