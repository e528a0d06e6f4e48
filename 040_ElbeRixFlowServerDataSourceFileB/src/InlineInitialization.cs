/*
 * Calls Initialize on a table declarant and returns the same instance, so setup can be chained
 * inside one expression.
 */
using ElbeRix.Flow.Server.DataSource.Crud;

namespace ElbeRix.Flow.Server.DataSource.FileBased.Crud
{
    static class InlineInitialization
    {
        public static T Init<T>(this T source) where T : ITableDeclarant
        {
            source.Initialize();
            return source;
        }
    }
}
