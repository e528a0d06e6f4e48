/*
 * Stores script variables in a chain of levels, each level a dictionary that points to its parent
 * scope. Lookups walk outward through any kind of parent, while updates walk outward only through
 * levels of this same type.
 */
using ElbeRix.Workflow.Scripting.Designtime;
using System;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting
{
    internal class ProgramExecutionScope : IDesigntimeExpressionScope
    {
        private IExpressionScope parent;
        Dictionary<string, IValue> values;

        public ProgramExecutionScope()
            : this(null)
        {

        }

        public ProgramExecutionScope(IExpressionScope parent)
        {
            values = new Dictionary<string, IValue>();
            this.parent = parent;
        }

        public void AddVariable(string name, IValue value)
        {
            // Uses Dictionary.Add, so declaring a name twice at the same level throws, while
            // shadowing a name from an outer level is allowed.
            values.Add(name, value);
        }

        public void SetVariable(string name, IValue value)
        {
            if (values.ContainsKey(name))
            {
                values[name] = value;
            }
            else
            {
                // An outer scope of another type ends the search, so a name known only there
                // cannot be assigned, and this throws.
                if (this.parent is ProgramExecutionScope)
                {
                    (this.parent as ProgramExecutionScope).SetVariable(name, value);
                }
                else
                    throw new InvalidOperationException(String.Format("The variable '{0}' is not declared", name));
            }
        }

        #region IExpressionScope Member

        public IValue ResolveVariable(string symbol)
        {
            if (values.ContainsKey(symbol))
                return values[symbol];
            else if (parent != null)
                return parent.ResolveVariable(symbol);
            else
                throw new InvalidOperationException(String.Format("There is no variable named '{0}'", symbol));
        }

        public bool HasVariable(string symbol)
        {
            return values.ContainsKey(symbol) || (parent != null && parent.HasVariable(symbol));
        }

        #endregion

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get 
            {
                // Offers no autocomplete suggestions.
                yield break;
            }
        }
    }
}
