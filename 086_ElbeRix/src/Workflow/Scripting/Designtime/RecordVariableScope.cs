/*
 * Exposes the members of one record variable as names in an expression, placed in front of a
 * parent scope, for design-time evaluation and auto-complete. With an alias, the whole record is
 * also reachable under that name, as a new record built over the same members on each use.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Scripting.Designtime
{
    internal class RecordVariableScope : ChainedExpressionScope, IDesigntimeExpressionScope
    {
        private RecordVariable variable;
        private string alias;

        public RecordVariableScope(RecordVariable variable, IExpressionScope parent, string alias = null) : base(parent)
        {
            this.variable = variable;
            this.alias = alias;
        }

        #region ChainedExpressionScope Members

        /// <summary>
        /// Indexes Members directly, with no missing-key check of its own, so it relies on
        /// HasVariableOnThisLevel having answered true. The alias is tested first and hides a
        /// member of the same name.
        /// </summary>
        protected override IValue ResolveVariableOnThisLevel(string symbol)
        {
            if (alias != null && symbol == alias)
            {
                return new WorkflowVariableValue(CreateAliasVariable());
            }

            return new WorkflowVariableValue(variable.Members[symbol]);
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            if (alias != null && symbol == alias)
            {
                return true;
            }

            return variable.Members.ContainsKey(symbol);
        }

        #endregion

        #region IDesigntimeExpressionScope Members

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get
            {
                if (alias != null)
                {
                    // With an alias, only the alias record is offered at this level, not the
                    // members, and the parent's items follow. The cast requires the parent to
                    // implement IDesigntimeExpressionScope.
                    return new[] { AutoCompleteItem.CreateVariableItem(CreateAliasVariable()) }.Concat(((IDesigntimeExpressionScope)Parent).AutocompleteItems);
                }
                else
                {
                    return variable.Members.Values.Select((v) => AutoCompleteItem.CreateVariableItem(v)).Concat(((IDesigntimeExpressionScope)Parent).AutocompleteItems);
                }
            }
        }

        private WorkflowVariable CreateAliasVariable()
        {
            return new RecordVariable(alias, variable.Members.Values);
        }

        #endregion
    }
}
