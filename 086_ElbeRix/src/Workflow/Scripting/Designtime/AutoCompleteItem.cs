/*
 * Describes one suggestion offered by the design-time expression editor: a display name, a kind,
 * and, for workflow variables, whether it is a system variable and the names of its sources.
 * Instances come only from the static factories, because the constructor is private. The scope
 * classes call CreateVariableItem for each variable they expose, and ToString returns the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Scripting.Designtime
{
    public class AutoCompleteItem
    {
        #region Public entities

        /// <summary>
        /// Kind of suggestion. CreateVariableItem chooses among Record, RecordSet and
        /// SimpleVariable, and each of the other factories sets one fixed kind.
        /// </summary>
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

        #endregion

        #region Public static methods

        public static AutoCompleteItem CreateFunctionItem(string functionName)
        {
            return new AutoCompleteItem(functionName, AutoCompleteItemType.Function);
        }

        public static AutoCompleteItem CreateRecordFieldItem(string fieldName)
        {
            return new AutoCompleteItem(fieldName, AutoCompleteItemType.RecordField);
        }

        /// <summary>
        /// Classifies the variable by its runtime type. A RecordVariable becomes Record, a
        /// RecordSetVariable becomes RecordSet, and every other variable, such as a tuple, falls
        /// through to SimpleVariable. All three branches copy IsSystemVariable and project each
        /// source to its Name in a new list.
        /// </summary>
        public static AutoCompleteItem CreateVariableItem(WorkflowVariable variable)
        {
            if (variable is RecordVariable)
            {
                return new AutoCompleteItem(variable.Name, AutoCompleteItemType.Record)
                {
                    IsSystemItem = variable.IsSystemVariable,
                    Sources = variable.Sources.Select(s => s.Name).ToList()
                };
            }
            else if (variable is RecordSetVariable)
            {
                return new AutoCompleteItem(variable.Name, AutoCompleteItemType.RecordSet)
                {
                    IsSystemItem = variable.IsSystemVariable,
                    Sources = variable.Sources.Select(s => s.Name).ToList()
                };
            }
            else
            {
                return new AutoCompleteItem(variable.Name, AutoCompleteItemType.SimpleVariable)
                {
                    IsSystemItem = variable.IsSystemVariable,
                    Sources = variable.Sources.Select(s => s.Name).ToList()
                };
            }
        }

        public static AutoCompleteItem CreateRecordsetFieldItem(string fieldName)
        {
            return new AutoCompleteItem(fieldName, AutoCompleteItemType.RecordSetField);
        }

        public static AutoCompleteItem CreateKeywordItem(string keyword)
        {
            return new AutoCompleteItem(keyword, AutoCompleteItemType.Keyword);
        }
        
        #endregion

        #region Instance construction
        
        /// <summary>
        /// Rejects a null name, so ToString never returns null. Items built by factories other than
        /// CreateVariableItem keep IsSystemItem false and Sources null.
        /// </summary>
        private AutoCompleteItem(string itemName, AutoCompleteItemType type)
        {
            if (itemName == null)
                throw new ArgumentNullException("itemName");            

            this.name = itemName;
            this.Type = type;
        }

        #endregion

        #region Public instance entities

        private string name;

        public bool IsSystemItem { get; private set; }
        public IReadOnlyCollection<string> Sources { get; private set; }
        public AutoCompleteItemType Type { get; private set; }

        #endregion

        #region Public instance methods

        public override string ToString()
        {
            return name;
        }

        #endregion
    }
}
