/*
 * Expression scope layer that exposes global types as symbols prefixed with "$". For example,
 * $Order resolves to a TypeValue for type Order. It also offers those prefixed names for
 * autocomplete and resolves bare type names directly.
 */
using ElbeRix.Flow.Engine.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting {
    class GlobalTypeSpaceScope : ChainedExpressionScope, IDesigntimeExpressionScope {
        private readonly ITypeSpace _typeSpace;

        public GlobalTypeSpaceScope(ILiteralAdapter adapter, ITypeSpace globalTypeSpace, IExpressionScope parent) : base(parent) {
            _typeSpace = globalTypeSpace;
        }

        public IEnumerable<AutoCompleteItem> AutocompleteItems => _typeSpace.AllTypeNames.Select(t => AutoCompleteItem.CreateTypeItem("$" + t));

        protected override bool HasVariableOnThisLevel(string symbol) {
            // The length check rejects a lone "$", which would otherwise query the type space with
            // an empty name.
            return symbol.StartsWith("$") && symbol.Length > 1 && _typeSpace.ContainsType(symbol.Substring(1));
        }

        protected override ValueTask<IValue> ResolveVariableOnThisLevel(string symbol) {
            // This relies on HasVariableOnThisLevel having matched first, so the leading "$" is
            // stripped without being checked.
            string typeName = symbol.Substring(1);
            return new ValueTask<IValue>(new TypeValue(typeName, _typeSpace.ResolveType(typeName)));
        }

        protected override IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName) {
            return _typeSpace.ContainsType(typeName)
                ? new TypeValue(typeName, _typeSpace.ResolveType(typeName)).ToSome()
                : Actually.No<TypeValue>();
        }
    }
}
