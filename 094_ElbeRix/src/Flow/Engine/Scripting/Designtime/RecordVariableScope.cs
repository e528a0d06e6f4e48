/*
 * Exposes the members of one record variable as design-time variables in a scope chained above a
 * parent. Names are resolved against the record's members. An optional alias resolves to a freshly
 * built record that holds all of those members. Autocomplete offers either the alias or the
 * members, followed by the parent's items, and the function library is the design-time one.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    internal class RecordVariableScope : ChainedExpressionScope, IDesigntimeExpressionScope
    {
        private readonly RecordVariable variable;
        private readonly string alias;
        public RecordVariableScope(RecordVariable variable, IExpressionScope parent, string alias)
            : base(parent)
        {
            this.variable = variable;
            this.alias = alias;
        }

        /// <summary>
        /// Without an alias, only the record's member names are added at this level.
        /// </summary>
        public RecordVariableScope(RecordVariable variable, IExpressionScope parent)
            : base(parent)
        {
            this.variable = variable;
            this.alias = null;
        }

        /// <summary>
        /// Reports false because this scope belongs to the design-time namespace.
        /// </summary>
        public override bool IsRuntime
        {
            get { return false; }
        }

        public override IFunctionLibrary CreateFunctionLibrary()
        {
            return new DesigntimeFunctions(new WorkflowVariableLiteralAdapter(), this);
        }

        protected override IValue ResolveVariableOnThisLevel(string symbol)
        {
            // The alias takes precedence over a member with the same name.
            if(this.alias != null && symbol == this.alias)
            {
                return new WorkflowVariableValue(this.CreateAliasVariable());
            }
            else
            {
                return new WorkflowVariableValue(variable.Members[symbol]);
            }
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            if(this.alias != null && symbol == this.alias)
            {
                return true;
            }
            else
            {
                // Members stay reachable by their own names even when an alias is set.
                return variable.Members.ContainsKey(symbol);
            }
        }

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get 
            {
                if(this.alias != null)
                {
                    // With an alias, only the alias is offered, even though members still resolve
                    // by name. The parent must implement IDesigntimeExpressionScope for this cast
                    // to succeed, in both branches.
                    return this.CreateAliasVariable().One().Select(v => AutoCompleteItem.CreateVariableItem(v)).Concat(((IDesigntimeExpressionScope)this.Parent).AutocompleteItems);
                }
                else
                {
                    return this.variable.Members.Values.Select(v => AutoCompleteItem.CreateVariableItem(v)).Concat(((IDesigntimeExpressionScope)this.Parent).AutocompleteItems); 
                }
            }
        }

        private WorkflowVariable CreateAliasVariable()
        {
            // Builds a new record on every call, named after the alias and holding the wrapped
            // record's member variables.
            return new RecordVariable(this.alias, this.variable.Members.Values);
        }
    }
}
