/*
 * Holds variables in one nested level of a script, chained to a parent scope. Reads search this
 * level first and then walk outward through any parent scope. Declarations touch only this level,
 * while assignments climb through parents of this same class alone, so a name resolved from
 * another kind of parent can be read but not assigned.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Workflow.Scripting.Designtime;
using ElbeRix.Workflow.Scripting.Runtime;

namespace ElbeRix.Workflow.Scripting
{
    class ProgramExecutionScope : IExpressionScope, IDesigntimeExpressionScope
    {
        Dictionary<string, IValue> values;
        IExpressionScope parent;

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
            // Dictionary.Add throws on a duplicate name at this level, but a name already declared
            // in a parent is shadowed without error.
            values.Add(name, value);
        }

        public void SetVariable(string name, IValue value)
        {
            // The nearest level that declares the name is updated, so an inner assignment changes
            // the outer variable.
            if (values.ContainsKey(name))
            {
                values[name] = value;
            }
            else if (parent is ProgramExecutionScope)
            {
                (parent as ProgramExecutionScope).SetVariable(name, value);
            }
            else
            {
                // Also reached when the name exists only in a parent of another scope type, since
                // the climb stops there.
                throw new InvalidOperationException(string.Format("The variable '{0}' is not declared", name));
            }
        }

        public IValue ResolveVariable(string symbol)
        {
            if (values.ContainsKey(symbol))
            {
                return values[symbol];
            }

            if (parent != null)
            {
                return parent.ResolveVariable(symbol);
            }

            // Reached only at the root with no parent; a parent scope that cannot find the name
            // reports the failure itself.
            throw new InvalidOperationException(string.Format("There is no variable named '{0}'", symbol));
        }

        public bool HasVariable(string symbol)
        {
            return values.ContainsKey(symbol) || (parent != null && parent.HasVariable(symbol));
        }

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            // Script scopes offer no autocomplete entries; the sequence is always empty.
            get { yield break; }
        }
    }
}
