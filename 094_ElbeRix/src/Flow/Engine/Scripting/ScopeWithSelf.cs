/*
 * Adds the keyword 'this' to an expression scope chain, bound to the value given at construction.
 * It also lists 'this' first among design-time autocomplete items.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    using System.Collections.Generic;
    using ElbeRix.Flow.Engine.Scripting.Designtime;

    internal class ScopeWithSelf : ChainedExpressionScope, IDesigntimeExpressionScope
    {
        private readonly IValue _self;

        public ScopeWithSelf(IValue self, IExpressionScope outer)
            : base(outer)
        {
            _self = self;
        }

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get
            {
                yield return AutoCompleteItem.CreateKeywordItem("this");

                // The parent's items are appended only when the parent is itself a design-time
                // scope. Otherwise the list holds 'this' alone.
                if (Parent is IDesigntimeExpressionScope)
                {
                    IDesigntimeExpressionScope scope = (Parent as IDesigntimeExpressionScope);
                    foreach (var item in scope.AutocompleteItems)
                        yield return item;
                }
            }
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            return symbol == "this";
        }

        protected override IValue ResolveVariableOnThisLevel(string symbol)
        {
            if (symbol == "this")
                return _self;

            // Reached only when a name other than 'this' is resolved on this level.
            throw new KeyNotFoundException();
        }
    }
}
