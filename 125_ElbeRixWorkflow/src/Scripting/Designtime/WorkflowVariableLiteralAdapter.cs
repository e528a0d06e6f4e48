/*
 * Turns an expression's literals into design-time placeholders: the literal's value is ignored and
 * only its kind survives, as a variable named "_". Numbers, strings, nothing, true and false all
 * become simple variables, while records, empty tables and tuples keep their own kind.
 */
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Designtime
{
    internal class WorkflowVariableLiteralAdapter : ILiteralAdapter
    {
        /// <summary>
        /// One shared instance serves both TrueValue and FalseValue, so the two cannot be told
        /// apart here.
        /// </summary>
        private static WorkflowVariableValue booleanValue = new WorkflowVariableValue(new Variables.SimpleVariable("_"));

        #region ILiteralAdapter Members

        public IValue ConvertNumber(decimal value)
        {
            return new WorkflowVariableValue(new Variables.SimpleVariable("_"));
        }

        public IValue ConvertString(string value)
        {
            return new WorkflowVariableValue(new Variables.SimpleVariable("_"));
        }

        /// <summary>
        /// Each member is the CloneVariable result of the evaluated value, renamed to its key, so
        /// the record carries the members' kinds under the literal's field names. Entries whose
        /// value is not a WorkflowVariableValue are left out.
        /// </summary>
        public IValue ConvertRecord(Dictionary<string, IValue> dictionary)
        {
            var members = new List<Variables.WorkflowVariable>();

            foreach (var kvp in dictionary)
            {
                if (kvp.Value is WorkflowVariableValue)
                {
                    var v = (((WorkflowVariableValue)kvp.Value).Variable.CloneVariable());
                    v.Name = kvp.Key;
                    members.Add(v);
                }
            }

            return new WorkflowVariableValue(new Variables.RecordVariable("_", members));
        }

        public IValue ConvertEmptyTable(IEnumerable<string> fields)
        {
            return new WorkflowVariableValue(new Variables.RecordSetVariable("_", fields));
        }

        public IValue ConvertNothing()
        {
            return new WorkflowVariableValue(new Variables.SimpleVariable("_"));
        }

        public IValue TrueValue
        {
            get { return booleanValue; }
        }

        public IValue FalseValue
        {
            get { return booleanValue; }
        }

        public IValue ConvertTuple(IEnumerable<IValue> members)
        {
            return new WorkflowVariableValue( new Variables.TupleVariable("_"));
        }

        #endregion
    }
}
