/*
 * Scopes a design-time expression to one row of a table variable. Without an alias, each column of
 * the table resolves as a bare name. With an alias, only the alias resolves, and it stands for a
 * record built from all the columns. Names this level does not hold go to the chained parent, and
 * the parent's autocomplete items are appended after this row's items.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using System.Collections.Generic;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    class TableVariableRowScope : ChainedExpressionScope, IDesigntimeExpressionScope
    {
        readonly TableVariable table;
        readonly string alias;

        public TableVariableRowScope(TableVariable recordSet, IExpressionScope parent, string alias) : base(parent)
        {
            table = recordSet;
            this.alias = alias;
        }

        public TableVariableRowScope(TableVariable recordSet, IExpressionScope parent)
            : base(parent)
        {
            this.table = recordSet;
            this.alias = null;
        }

        public override bool IsRuntime
        {
            get { return false; }
        }

        protected override IValue ResolveVariableOnThisLevel(string symbol)
        {
            // The alias case is tested first. With alias "r", the symbol "r" gives the record,
            // while a column name such as "id" is not found on this level.
            if (alias != null && symbol == alias)
                return new WorkflowVariableValue(CreateAliasVariable());
            else if (alias == null)
                return new WorkflowVariableValue(this.table.Members[symbol]);
            // Reached only when an alias is set and the symbol differs from it;
            // HasVariableOnThisLevel returns false for that same case.
            throw new ProgrammerSanityException("Variable doesn't exist on this level.");
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            if (alias != null && symbol == alias)
                return true;
            else if (alias == null)
                return table.Members.ContainsKey(symbol);

            return false;
        }

        #region IDesigntimeExpressionScope Members

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get
            {
                // With an alias, the row offers a single record item; without one, it offers an
                // item for each column.
                if (this.alias != null)
                    yield return AutoCompleteItem.CreateVariableItem(CreateAliasVariable());

            
                else
                {
                    foreach (var m in this.table.Members.Values)
                    {
                        yield return AutoCompleteItem.CreateVariableItem(m);
                    }
                }
                if (this.Parent != null)
                {
                    // The parent is cast to IDesigntimeExpressionScope, so enumerating these items
                    // throws InvalidCastException if the scope was built over a parent that does
                    // not implement that interface.
                    foreach (var i in ((IDesigntimeExpressionScope)this.Parent).AutocompleteItems)
                    {
                        yield return i;
                    }
                }
            }
        }

        #endregion

        private WorkflowVariable CreateAliasVariable()
        {
            // Builds a new record on every call, using the alias as its name and the table's
            // member variables as its fields.
            return new RecordVariable(this.alias, table.Members.Values);
        }

        public override IFunctionLibrary CreateFunctionLibrary()
        {
            return new DesigntimeFunctions(new WorkflowVariableLiteralAdapter(), this);
        }
    }
}
