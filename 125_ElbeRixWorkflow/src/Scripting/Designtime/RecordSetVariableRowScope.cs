/*
 * Exposes a record set's columns as names in front of a parent scope, as if one row were in view.
 * DesigntimeFunctions uses it for the row expressions of FILTER, ANY, COUNT and similar functions.
 * An alias also makes the whole row reachable as a record under that name.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Scripting.Designtime
{
    internal class RecordSetVariableRowScope : ChainedExpressionScope, IDesigntimeExpressionScope
    {
        private RecordSetVariable recordSet;
        private string alias;

        public RecordSetVariableRowScope(RecordSetVariable recordSet, IExpressionScope parent, string alias = null) : base(parent)
        {
            this.recordSet = recordSet;
            this.alias = alias;
        }

        #region ChainedExpressionScope Members

        protected override IValue ResolveVariableOnThisLevel(string symbol)
        {
            if (alias != null && symbol == alias)
            {
                return new WorkflowVariableValue(CreateAliasVariable());
            }

            // Indexes Members without a missing-key check of its own, relying on
            // HasVariableOnThisLevel. The alias is checked first and hides a column of the same
            // name.
            return new WorkflowVariableValue(recordSet.Members[symbol]);
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            if (alias != null && symbol == alias)
                return true;

            return recordSet.Members.ContainsKey(symbol);
        }

        #endregion

        #region IDesigntimeExpressionScope Members

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get
            {
                // With an alias, only a new alias record built over the columns is offered at this
                // level, and the parent's items follow. The cast requires the parent to implement
                // IDesigntimeExpressionScope.
                if (alias != null)
                    return new[] {AutoCompleteItem.CreateVariableItem(CreateAliasVariable())}.Concat(((IDesigntimeExpressionScope)Parent).AutocompleteItems);
                else
                    return recordSet.Members.Values.Select((f) => AutoCompleteItem.CreateVariableItem(f)).Concat(((IDesigntimeExpressionScope)Parent).AutocompleteItems);
            }
        }

        private WorkflowVariable CreateAliasVariable()
        {
            return new RecordVariable(alias, recordSet.Members.Values);
        }

        #endregion
    }
}
