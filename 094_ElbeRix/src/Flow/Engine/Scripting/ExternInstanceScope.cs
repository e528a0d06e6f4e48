/*
 * Exposes the members of an extern instance's type definition as variables of a scope chained to a
 * parent, and lists those members as autocomplete entries. A name is found here when the type
 * definition has it, and it resolves through the instance's Dot.
 */
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Designtime;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class ExternInstanceScope<T> : ChainedExpressionScope, IDesigntimeExpressionScope
    {
        private readonly ExternInstanceValue<T> _instanceValue;

        public ExternInstanceScope(ExternInstanceValue<T> instanceValue, IExpressionScope parent) : base(parent)
        {
            _instanceValue = instanceValue;
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            return _instanceValue.TypeDefinition.Members.ContainsKey(symbol);
        }

        protected override IValue ResolveVariableOnThisLevel(string symbol)
        {
            return _instanceValue.Dot(symbol);
        }

        public System.Collections.Generic.IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get { return _instanceValue.TypeDefinition.Members.Select(p => AutoCompleteItem.CreateVariableItem(p.Value)); }
        }
    }
}
