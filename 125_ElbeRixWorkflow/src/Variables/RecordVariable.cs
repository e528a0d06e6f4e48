/*
 * Describes a record variable as a named group of member variables, where field names given as
 * strings become SimpleVariable members.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Variables
{
    [Serializable]
    public class RecordVariable: ComplexVariable
    {
        public RecordVariable (string name, IEnumerable<string> fieldNames)
            : this (name, fieldNames.Select (f => new SimpleVariable (f)))
        {
        }

        public RecordVariable (string name, IEnumerable<WorkflowVariable> members)
            : base (name, members)
        {
        }

        public override WorkflowVariable CloneVariable ()
        {
            return new RecordVariable (Name, Members.Values.Select (v => v.CloneVariable ()));
        }

        /// <summary>
        /// Lazily yields one field reference per member key, pairing the record's name with that
        /// field. For example, record r with fields a and b gives references (r, a) and (r, b).
        /// </summary>
        public IEnumerable<RecordFieldVariableReference> ToValueReferences ()
        {
            return Members.Keys.Select (f => new RecordFieldVariableReference (Name, f));
        }

        public override VariableType Type {
            get { return VariableType.Record; }
        }
    }
}
