/*
 * Adapts a runtime expression scope to the design-time scope interface. Variable lookups, the
 * expectation and the resolution context are delegated to the wrapped scope. Functions come from a
 * DesigntimeFunctions library bound to this adapter. It reports IsRuntime as false and offers no
 * autocomplete items.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Engine.Model.Variables;
    using ElbeRix.Flow.Engine.Scripting.Designtime;

    internal class RuntimeToDesigntimeScope : IDesigntimeExpressionScope
    {
        private readonly IExpressionScope _runtimeScope;
        private readonly WorkflowVariableLiteralAdapter _adapter;

        public RuntimeToDesigntimeScope(IExpressionScope runtimeScope)
        {
            _runtimeScope = runtimeScope;
            _adapter = new WorkflowVariableLiteralAdapter();
        }

        public bool IsRuntime
        {
            get { return false; }
        }

        public IComplexContents Expectation
        {
            get { return _runtimeScope.Expectation; }
        }

        public IExpressionResolutionContext ResolutionContext
        {
            get { return _runtimeScope.ResolutionContext; }
        }

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get { return Enumerable.Empty<AutoCompleteItem>(); }
        }

        public IFunctionLibrary CreateFunctionLibrary()
        {
            return new DesigntimeFunctions(_adapter, this);
        }

        public bool HasVariable(string symbol)
        {
            return _runtimeScope.HasVariable(symbol);
        }

        public IValue ResolveVariable(string symbol)
        {
            IValue resolvedValue = _runtimeScope.ResolveVariable(symbol);
            // A resolved trinket is converted to a workflow variable named after the symbol and
            // then back to an IValue. Every other value is returned unchanged.
            if (resolvedValue.IsTrinket())
                return resolvedValue.AsTrinket().Trinket.ToVariable(symbol).ToIValue();
            return resolvedValue;
        }
    }
}
