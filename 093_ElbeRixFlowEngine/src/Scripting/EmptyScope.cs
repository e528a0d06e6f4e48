/*
 * Scope with no variables or types: HasVariable is false, variable lookups return an undefined
 * value, type resolution returns none, and there is no expectation. The function library is chosen
 * once by the runtime flag, runtime or designtime functions, and then cached. Each read of
 * ResolutionContext creates a default context using the local time zone.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Empty scope is a scope that contains no variables in context.
    /// </summary>
    internal class EmptyScope : IDesigntimeExpressionScope
    {
        private IFunctionLibrary _functions;

        public EmptyScope(bool isRuntime)
        {
            IsRuntime = isRuntime;
        }

        public bool IsRuntime { get; }
        public IComplexContents Expectation => null;
        public IExpressionResolutionContext ResolutionContext => DefaultResolutionContext.Get();
        public IEnumerable<AutoCompleteItem> AutocompleteItems => new AutoCompleteItem[] { };

        public IFunctionLibrary CreateFunctionLibrary() => _functions ?? (_functions = IsRuntime ? new Runtime.RuntimeFunctions(this, Runtime.TrinketLiteralAdapter.Instance) : new Designtime.DesigntimeFunctions( WorkflowVariableLiteralAdapter.Instance, this));

        public bool HasVariable(string symbol) => false;
        public IMaybe<TypeValue> ResolveType(string typeName) => Actually.No<TypeValue>();
        ValueTask<IValue> IExpressionScope.ResolveVariable(string symbol) => new ValueTask<IValue>(new UndefinedValue());
    }
}
