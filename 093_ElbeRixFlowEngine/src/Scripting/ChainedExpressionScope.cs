using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Implements the chain of responsibility pattern. This is an expression scope that
    /// may have a parent, and is able to customize resolution behavior of identifiers and
    /// functions.
    /// </summary>
    internal abstract class ChainedExpressionScope : IExpressionScope
    {
        private readonly IExpressionScope parent;

        /// <summary>
        /// Initializes a new instance of a chained scope.
        /// </summary>
        /// <param name="parent">The optional parent scope.</param>
        public ChainedExpressionScope(IExpressionScope parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Gets the optional parent scope.
        /// </summary>
        protected IExpressionScope Parent => parent;

        /// <summary>
        /// Resolves a user type by its name.
        /// </summary>
        /// <param name="typeName">The name of the type.</param>
        /// <returns>Some maybe monad containing the type, if found, or none otherwise.</returns>
        public IMaybe<TypeValue> ResolveType(string typeName)
        {
            var maybe = ResolveTypeOnThisLevel(typeName);

            if (maybe.IsNone())
            {
                // With no parent the lookup ends with none rather than failing.
                return parent?.ResolveType(typeName) ?? Actually.No<TypeValue>();
            }

            return maybe;
        }

        /// <summary>
        /// Resolves a variable by its identifier in the scope.
        /// </summary>
        /// <param name="symbol">The identifier to resolve.</param>
        /// <returns>The value of the identifier, if any. An undefined value if the symbol wasn't found.</returns>
        public ValueTask<IValue> ResolveVariable(string symbol)
        {
            // The presence check comes first so a variable that exists on this level shadows
            // parents even if its value is undefined.
            if (!HasVariableOnThisLevel(symbol))
            {
                // A symbol found on no level resolves to an undefined value, not an exception.
                return parent?.ResolveVariable(symbol) ?? new ValueTask<IValue>(new UndefinedValue());
            }

            return ResolveVariableOnThisLevel(symbol);
        }

        /// <summary>
        /// When implemented in a subclass, attempts to resolve a variable by its
        /// identifier in the current level of this scope.
        /// </summary>
        /// <param name="symbol">The identifier to resolve.</param>
        /// <returns>The value of the identifier, if any. An undefined value if the symbol wasn't found.</returns>
        protected abstract ValueTask<IValue> ResolveVariableOnThisLevel(string symbol);

        /// <summary>
        /// When implemented in a subclass, checks if the current level has a variable with
        /// the specified name in the scope.
        /// </summary>
        /// <param name="symbol">The identifier to resolve.</param>
        /// <returns>True, if the variable exists, otherwise false.</returns>
        protected abstract bool HasVariableOnThisLevel(string symbol);

        /// <summary>
        /// Gets a value indicating whether this scope is used during runtime.
        /// </summary>
        public virtual bool IsRuntime => Parent.IsRuntime;

        /// <summary>
        /// Resolves a user type by its name in the current level.
        /// </summary>
        /// <param name="typeName">The name of the type.</param>
        /// <returns>Some maybe monad containing the type, if found, or none otherwise.</returns>
        protected abstract IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName);

        /// <summary>
        /// Gets the expectation in the current level.
        /// </summary>
        public virtual IComplexContents Expectation => Parent.Expectation;

        /// <summary>
        /// Checks whether the expression scope has a variable with the given identifier.
        /// In this scope, all variables are assumed to have a value. This check is
        /// thus just a check for identifier availability, not for missing values.
        /// </summary>
        /// <param name="symbol">The variable name to check.</param>
        /// <returns>True if the given variable exists, otherwise false.</returns>
        public bool HasVariable(string symbol)
        {
            if (HasVariableOnThisLevel(symbol))
            {
                return true;
            }

            // Checks proceed up the chain until a level claims the symbol.
            return parent != null && parent.HasVariable(symbol);
        }

        /// <summary>
        /// Creates the function library used to resolve functions in this scope.
        /// </summary>
        /// <returns>The function library to use to resolve functions in this scope at runtime.</returns>
        public virtual IFunctionLibrary CreateFunctionLibrary() => Parent.CreateFunctionLibrary();

        /// <summary>
        /// Gets the resolution context for performing flowscript execution.
        /// </summary>
        public IExpressionResolutionContext ResolutionContext => parent?.ResolutionContext;
    }
}
