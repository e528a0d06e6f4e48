/*
 * Typed lookups on an expression scope: each succeeds only when the symbol is defined and its
 * resolved value is of the requested IValue type.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    internal static class ExpressionScopeExtensions
    {
        public static bool HasVariable<T>(this IExpressionScope scope, string name) where T : IValue
        {
            return scope.HasVariable(name) && scope.ResolveVariable(name) is T;
        }

        public static bool TryResolveVariable<T>(this IExpressionScope scope, string name, out T v) where T : IValue
        {
            v = default(T);

            if (!scope.HasVariable(name)) return false;

            var va = scope.ResolveVariable(name);
            if (!(va is T)) return false;

            v = (T)va;

            return true;
        }

        /// <summary>
        /// Unlike TryResolveVariable, this skips the HasVariable check and throws
        /// NotImplementedException when the value is of another type.
        /// </summary>
        public static T ResolveVariable<T>(this IExpressionScope scope, string name) where T : IValue
        {
            var va = scope.ResolveVariable(name);

            if (va is T) return (T)va;

            throw new System.NotImplementedException(string.Format("The variable '{0}' is not a '{1}'", name, typeof(T).Name));
        }
    }
}
