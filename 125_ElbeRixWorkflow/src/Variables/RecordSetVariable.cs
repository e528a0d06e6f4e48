/*
 * Describes a record set variable as a named group of member variables, where each field name
 * given as a string becomes a SimpleVariable.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Variables
{
    [System.Serializable]
    public class RecordSetVariable: ComplexVariable
    {
        public RecordSetVariable (string name, IEnumerable<string> fieldNames)
            : this (name, fieldNames.Select (f => new SimpleVariable (f)))
        {
        }

        public RecordSetVariable (string name, IEnumerable<WorkflowVariable> members)
            : base (name, members)
        {
        }

        public override WorkflowVariable CloneVariable ()
        {
            return new RecordSetVariable (Name, Members.Values.Select (m => m.CloneVariable ()));
        }

        /// <summary>
        /// Builds a record-typed variable from the current members rather than from clones, as
        /// CloneVariable does. When no name is given, the new variable is called "_".
        /// </summary>
        public RecordVariable ToRowVariable (string name = null)
        {
            return new RecordVariable (name ?? "_", Members.Values);
        }

        public override VariableType Type {
            get { return VariableType.RecordSet; }
        }
    }
}
