/*
 * Adds End(), the exclusive end offset of a token, which is Start + Length.
 */
namespace ElbeRix.Flow.Designer.CodeEditor
{
    internal static class TokenExtensions
    {
        public static int End(this IToken token)
        {
            return token.Start + token.Length;
        }

    }
}
