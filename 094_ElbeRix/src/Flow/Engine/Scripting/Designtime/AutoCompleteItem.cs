/*
 * Represents one autocomplete suggestion as a display name plus a kind. Items are built only
 * through the static factory methods, which fix the kind and pass through a private constructor
 * that rejects null names. Variables are sorted into Record, Table or SimpleVariable by their
 * runtime class and keep their system flag. Every other factory leaves IsSystemItem false.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    public class AutoCompleteItem
    {
        #region Item types

        public enum AutoCompleteItemType
        {
            /// <summary>
            /// SimpleVariable is pinned to 0 and the rest count up from it, so Table is 1 and
            /// Module is 9. A default value of this enum reads as SimpleVariable.
            /// </summary>
            SimpleVariable = 0,
            Table,
            TableField,
            Record,
            RecordField,
            Function,
            Keyword,
            Type,
            Object,
            Module
        }

        #endregion

        #region Private fields

        private readonly string name;

        #endregion

        #region Public properties

        /// <summary>
        /// Only CreateVariableItem sets this, copying the variable's system flag. Items from every
        /// other factory keep false.
        /// </summary>
        public bool IsSystemItem { get; private set; }

        public AutoCompleteItemType Type { get; private set; }

        public string AppendixPart1 { get; private set; }

        public string AppendixPart2 { get; private set; }

        public string Name
        {
            get { return name; }
        }

        #endregion

        #region Constructing

        public static AutoCompleteItem CreateFunctionItem(string functionName)
        {
            return new AutoCompleteItem(functionName, AutoCompleteItem.AutoCompleteItemType.Function);
        }

        public static AutoCompleteItem CreateModuleItem(string moduleName)
        {
            return new AutoCompleteItem(moduleName, AutoCompleteItem.AutoCompleteItemType.Module);
        }

        public static AutoCompleteItem CreateTypeItem(string typeName)
        {
            return new AutoCompleteItem(typeName, AutoCompleteItem.AutoCompleteItemType.Type);
        }

        public static AutoCompleteItem CreateRecordFieldItem(string fieldName)
        {
            // A colon and space are appended, so field "Amount" becomes the name "Amount: ". Name
            // and ToString return that suffixed text, while table fields keep the bare name.
            return new AutoCompleteItem(fieldName + ": ", AutoCompleteItem.AutoCompleteItemType.RecordField);
        }

        public static AutoCompleteItem CreateObjectItem(string objectName)
        {
            return new AutoCompleteItem(objectName, AutoCompleteItem.AutoCompleteItemType.Object);
        }

        public static AutoCompleteItem CreateVariableItem(WorkflowVariable variable)
        {
            // Record is tested before Table, and a variable of neither class falls through to
            // SimpleVariable. A null variable passes both type checks and then throws at
            // variable.Name.
            if (variable is RecordVariable)
                return new AutoCompleteItem(variable.Name, AutoCompleteItem.AutoCompleteItemType.Record) { IsSystemItem = variable.IsSystemVariable };
            if (variable is TableVariable)
                return new AutoCompleteItem(variable.Name, AutoCompleteItem.AutoCompleteItemType.Table) { IsSystemItem = variable.IsSystemVariable };

            return new AutoCompleteItem(variable.Name, AutoCompleteItem.AutoCompleteItemType.SimpleVariable) { IsSystemItem = variable.IsSystemVariable };
        }

        public static AutoCompleteItem CreateTableFieldItem(string fieldName)
        {
            return new AutoCompleteItem(fieldName, AutoCompleteItem.AutoCompleteItemType.TableField);
        }

        public static AutoCompleteItem CreateKeywordItem(string keyword)
        {
            return new AutoCompleteItem(keyword, AutoCompleteItem.AutoCompleteItemType.Keyword);
        }

        private AutoCompleteItem(string itemName, AutoCompleteItemType type)
            : this(itemName, type, null, null)
        {
        }

        private AutoCompleteItem(string itemName, AutoCompleteItemType type, string appendixPart1, string appendixPart2)
        {
            // Because the name is checked here and the field is readonly, Name and ToString never
            // yield null. An empty string is still accepted.
            if (itemName == null) throw new ArgumentNullException("itemName");

            name = itemName;
            Type = type;
            AppendixPart1 = appendixPart1;
            AppendixPart2 = appendixPart2;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns the stored name as is, including the suffix added for record fields.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        #endregion
    }
}
