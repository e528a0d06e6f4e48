/*
 * Puts the name of the type being declared into scope while that declaration is processed. The
 * name resolves to a type with no members, and every other name is passed on to the parent.
 * Autocomplete lists the type name first, followed by the parent's items.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    class TypeDeclarationScope : IDesigntimeExpressionScope
    {
        public TypeDeclarationScope(string typeName, IDesigntimeExpressionScope parent)
        {
            this.TypeName = typeName;
            this.Parent = parent;
        }

        public string TypeName { get; private set; }

        public IDesigntimeExpressionScope Parent { get; private set; }

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get 
            { 
                // A null Parent, or a null item sequence from the parent, is treated as empty
                // here. HasVariable, ResolveVariable and ResolutionContext read Parent without
                // that check, so they need a non-null parent.
                return Monads.Yield(AutoCompleteItem.CreateTypeItem(TypeName)).Concat((Parent != null ? Parent.AutocompleteItems : null) ?? Enumerable.Empty<AutoCompleteItem>()); 
            }
        }

        public bool IsRuntime
        {
            get { return false; }
        }

        public IExpressionResolutionContext ResolutionContext
        {
            get { return this.Parent.ResolutionContext; }
        }

        public IComplexContents Expectation
        {
            get { return null; }
        }

        public IFunctionLibrary CreateFunctionLibrary()
        {
            return new DesigntimeFunctions(new WorkflowVariableLiteralAdapter(), this);
        }

        public bool HasVariable(string symbol)
        {
            return symbol == TypeName || this.Parent.HasVariable(symbol);
        }

        public IValue ResolveVariable(string symbol)
        {
            if (symbol == TypeName)
                return new TypeValue(symbol, new DirectComplexContents(Enumerable.Empty<WorkflowVariable>()));

            return this.Parent.ResolveVariable(symbol);
        }
    }
}
