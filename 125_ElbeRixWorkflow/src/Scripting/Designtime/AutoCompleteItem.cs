/*
 * Describes one auto-completion suggestion: its display text, its kind and, for workflow
 * variables, whether it is a system item and which sources it comes from. Items are created only
 * through the static factories, one for each kind. The variable factory picks Record, RecordSet or
 * SimpleVariable from the variable's runtime type. ToString returns the name, so the item shows as
 * its text wherever it is converted to a string.
 */
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Designtime
{
    public class AutoCompleteItem
    {
        private string name;

        /// <summary>
        /// Items from this factory and the other non-variable factories leave IsSystemItem false
        /// and Sources null, because only CreateVariableItem sets them.
        /// </summary>
        public static AutoCompleteItem CreateFunctionItem(string functionName)
        {
            return new AutoCompleteItem(functionName, AutoCompleteItemType.Function);
        }

        public static AutoCompleteItem CreateRecordFieldItem(string fieldName)
        {
            return new AutoCompleteItem(fieldName, AutoCompleteItemType.RecordField);
        }

        public static AutoCompleteItem CreateVariableItem(WorkflowVariable variable)
        {
            // RecordVariable is tested first, then RecordSetVariable. Any other WorkflowVariable
            // falls through to SimpleVariable.
            if (variable is RecordVariable)
                return new AutoCompleteItem(variable.Name, AutoCompleteItemType.Record)
                {
                    IsSystemItem = variable.IsSystemVariable,
                    Sources = variable.Sources.Select(s => s.Name).ToList()
                };
            if (variable is RecordSetVariable)
                return new AutoCompleteItem(variable.Name, AutoCompleteItemType.RecordSet)
                {
                    IsSystemItem = variable.IsSystemVariable,
                    Sources = variable.Sources.Select(s => s.Name).ToList()
                };
            return new AutoCompleteItem(variable.Name, AutoCompleteItemType.SimpleVariable)
            {
                IsSystemItem = variable.IsSystemVariable,
                Sources = variable.Sources.Select(s => s.Name).ToList()
            };
        }

        public static AutoCompleteItem CreateRecordsetFieldItem(string fieldName)
        {
            return new AutoCompleteItem(fieldName, AutoCompleteItemType.RecordSetField);
        }

        public static AutoCompleteItem CreateKeywordItem(string keyword)
        {
            return new AutoCompleteItem(keyword, AutoCompleteItemType.Keyword);
        }

        private AutoCompleteItem(string itemName, AutoCompleteItemType type)
        {
            // A null name throws ArgumentNullException; an empty name is accepted.
            if (itemName == null)
                throw new ArgumentNullException("itemName");

            this.name = itemName;
            this.Type = type;
        }

        public bool IsSystemItem { get; private set; }
        public IReadOnlyCollection<string> Sources { get; private set; }
        public AutoCompleteItemType Type { get; private set; }

        /// <summary>
        /// Returns the name passed to the factory, unchanged.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        public enum AutoCompleteItemType
        {
            SimpleVariable,
            RecordSet,
            RecordSetField,
            Record,
            RecordField,
            Function,
            Keyword
        }
    }
}
