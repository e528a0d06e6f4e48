/*
 * Root scope of design-time evaluation: it resolves names against the workflow's variable
 * collection and offers every variable for auto-complete. It has no parent, so it ends the chain
 * of nested scopes. While resolving, it reports which variables an expression reads through the
 * VariableResolved event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Designtime
{
    internal class WorkflowVariableScope : IExpressionScope, IDesigntimeExpressionScope
    {
        private Variables.WorkflowVariableCollection variableSpace;

        public class VariableResolvedEventArgs : EventArgs
        {
            public Variables.WorkflowVariableReference VariableReference { get; set; }
        }

        public event EventHandler<VariableResolvedEventArgs> VariableResolved;

        public WorkflowVariableScope(Variables.WorkflowVariableCollection variableSpace)
        {
            this.variableSpace = variableSpace;
        }

        #region IExpressionScope Members

        /// <summary>
        /// Events are raised only when a handler is attached. A simple variable reports one
        /// SimpleVariableReference, a record set one RecordSetVariableReference, and a record one
        /// RecordFieldVariableReference per member key; for example, a record with fields a and b
        /// raises two events. Any other kind raises none, and the value is returned either way.
        /// </summary>
        public IValue ResolveVariable(string symbol)
        {
            var retval = variableSpace.GetVariable(symbol);

            if (VariableResolved != null)
            {
                if (retval is Variables.SimpleVariable)
                {
                    VariableResolved(this, new VariableResolvedEventArgs()
                    {
                        VariableReference = new Variables.SimpleVariableReference(retval.Name)
                    });
                }
                if (retval is Variables.RecordSetVariable)
                {
                    VariableResolved(this, new VariableResolvedEventArgs()
                    {
                        VariableReference = new Variables.RecordSetVariableReference(retval.Name)
                    });
                }
                if (retval is Variables.RecordVariable)
                {
                    foreach (var member in (retval as Variables.RecordVariable).Members.Keys)
                    {
                        VariableResolved(this, new VariableResolvedEventArgs()
                        {
                            VariableReference = new Variables.RecordFieldVariableReference(retval.Name, member)
                        });
                    }
                }
            }

            return new WorkflowVariableValue(retval);
        }

        public bool HasVariable(string symbol)
        {
            return variableSpace.ContainsVariable(symbol);
        }

        #endregion

        #region IDesigntimeExpressionScope Members

        public IEnumerable<AutoCompleteItem> AutocompleteItems
        {
            get
            {
                // A lazy projection that is rebuilt each time the sequence is enumerated.
                return variableSpace.Select((v) => AutoCompleteItem.CreateVariableItem(v));
            }
        }

        #endregion
    }
}
