using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Defines extensions for the IExpressionScope interface.
    /// </summary>
    internal static class ExpressionScopeExtensions
    {
        /// <summary>
        /// Checks if a certain user type exists by its name in the current scope.
        /// </summary>
        /// <param name="scope">The current scope.</param>
        /// <param name="typeName">The name of the type to check for.</param>
        /// <returns>True if the type exists, otherwise false.</returns>
        public static bool HasType(this IExpressionScope scope, string typeName) => scope.ResolveType(typeName).IsSome();

        /// <summary>
        /// Attempts to resolve a variable with the given name. Produces failed maybe monad
        /// if the variable cannot be resolved or if it cannot be cast to the wanted
        /// type.
        /// </summary>
        /// <typeparam name="T">The type to attempt to cast the variable to.</typeparam>
        /// <param name="scope">The variable scope.</param>
        /// <param name="name">The name of the variable.</param>
        /// <returns>A maybe monad, which contains the value only if it successfully resolved and cast to the wanted type.</returns>
        public static async Task<IMaybe<T>> TryResolveVariable<T>(this IExpressionScope scope, string name) where T : IValue
        {
            // Checking presence first avoids resolving a missing name into an undefined value.
            if (!scope.HasVariable(name))
            {
                return Actually.No<T>();
            }

            var result = await scope.ResolveVariable(name);

            // A value of another type yields none rather than throwing.
            if (result is T value)
            {
                return Actually.Yes<T>(value);
            }

            return Actually.No<T>();
        }

        /// <summary>
        /// Attempts to resolve a variable by its name in the given scope, expecting it to
        /// be the specified type.
        /// </summary>
        /// <typeparam name="T">The variable type to expect.</typeparam>
        /// <param name="scope">The scope from which to resolve.</param>
        /// <param name="name">The name of the variable to look for.</param>
        /// <returns>The value of the variable.</returns>
        public static async Task<T> ResolveVariable<T>(this IExpressionScope scope, string name) where T : IValue
        {
            var result = await scope.ResolveVariable(name);

            if (result is T value)
            {
                return value;
            }

            // A value of the wrong type, including an undefined value for a missing name, throws
            // here.
            throw new NotImplementedException($"The variable '{name}' is not a '{typeof(T).Name}'");
        }
    }
}
