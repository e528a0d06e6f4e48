/*
 * A scope that defines no variables, expects no particular contents and offers no completions, for
 * use at design time or at run time; only CreateFunctionLibrary depends on which.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Runtime;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class EmptyScope : IDesigntimeExpressionScope
    {
        public EmptyScope(bool isRuntime)
        {
            IsRuntime = isRuntime;
        }

        public bool IsRuntime { get; private set; }

        public IComplexContents Expectation { get { return null; } }

        public IExpressionResolutionContext ResolutionContext
        {
            get { return DefaultResolutionContext.Get(); }
        }

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get { return Enumerable.Empty<AutoCompleteItem>(); }
        }

        public IFunctionLibrary CreateFunctionLibrary()
        {
            // The runtime flag picks both the function set and its literal adapter; the cast to
            // IFunctionLibrary gives the two branches of the conditional a common type.
            return IsRuntime
                ? new RuntimeFunctions(this, new TrinketLiteralAdapter()) as IFunctionLibrary
                : new DesigntimeFunctions(new WorkflowVariableLiteralAdapter(), this);
        }

        public bool HasVariable(string symbol)
        {
            return false;
        }

        public IValue ResolveVariable(string symbol)
        {
            // ResolveVariable answers any symbol with an undefined value rather than throwing,
            // even though HasVariable reports false for every symbol.
            return new UndefinedValue();
        }
    }
}
