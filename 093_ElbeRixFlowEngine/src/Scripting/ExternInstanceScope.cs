/*
 * Exposes the members of an extern instance as one scope level chained to a parent scope. Lookups
 * on this level match only names in the type definition's member map and resolve them through the
 * instance value's Dot. This level declares no types, and the same members feed autocompletion.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    internal class ExternInstanceScope<T> : ChainedExpressionScope, IDesigntimeExpressionScope
    {
        private readonly ExternInstanceValue<T> _instanceValue;

        public ExternInstanceScope(ExternInstanceValue<T> instanceValue, IExpressionScope parent) : base(parent)
        {
            this._instanceValue = instanceValue;
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            // Functions are kept in a separate map, so function names do not match on this level.
            return _instanceValue.TypeDefinition.Members.ContainsKey(symbol);
        }

        protected override ValueTask<IValue> ResolveVariableOnThisLevel(string symbol)
        {
            return _instanceValue.Dot(symbol);
        }

        /// <summary>
        /// An instance declares no types of its own.
        /// </summary>
        protected override IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName)
        {
            return Actually.No<TypeValue>();
        }

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get { return _instanceValue.TypeDefinition.Members.Select(p => AutoCompleteItem.CreateVariableItem(p.Value)); }
        }
    }
}
