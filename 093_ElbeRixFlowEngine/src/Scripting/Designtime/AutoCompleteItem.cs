/*
 * Describes one autocomplete entry: a display name and an item kind, optionally flagged as a
 * system item. The constructors are private, so callers get items through the static factories,
 * and each factory fixes the kind. All setters are private, so nothing outside the class can
 * change an item after it is created. Every factory goes through the two-argument constructor into
 * the four-argument one, which rejects a null name.
 */
using System;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    public class AutoCompleteItem
    {
        readonly string name;

        public static AutoCompleteItem CreateFunctionItem(string functionName)
        {
            return new AutoCompleteItem(functionName, AutoCompleteItemType.Function);
        }

        public static AutoCompleteItem CreateModuleItem(string moduleName)
        {
            return new AutoCompleteItem(moduleName, AutoCompleteItemType.Module);
        }

        public static AutoCompleteItem CreateTypeItem(string typeName)
        {
            return new AutoCompleteItem(typeName, AutoCompleteItemType.Type);
        }

        public static AutoCompleteItem CreateRecordFieldItem(string fieldName)
        {
            // The name gets a trailing colon and space, so field "Amount" yields the Name "Amount:
            // ", which ToString also returns.
            return new AutoCompleteItem($"{fieldName}: ", AutoCompleteItemType.RecordField);
        }

        /// <summary>
        /// The kind follows the runtime type: a RecordVariable gives Record, a TableVariable gives
        /// Table, and any other variable falls to SimpleVariable. Each branch copies
        /// IsSystemVariable into IsSystemItem. A null variable fails both type tests and throws
        /// NullReferenceException at variable.Name.
        /// </summary>
        public static AutoCompleteItem CreateVariableItem(Model.Variables.WorkflowVariable variable)
        {
            if (variable is Model.Variables.RecordVariable)
            {
                return new AutoCompleteItem(variable.Name, AutoCompleteItemType.Record) {
                    IsSystemItem = variable.IsSystemVariable,
                };
            }
            else if (variable is Model.Variables.TableVariable)
            {
                return new AutoCompleteItem(variable.Name, AutoCompleteItemType.Table) {
                    IsSystemItem = variable.IsSystemVariable,
                };
            }
            else
            {
                return new AutoCompleteItem(variable.Name, AutoCompleteItemType.SimpleVariable) {
                    IsSystemItem = variable.IsSystemVariable,
                };
            }
        }

        public static AutoCompleteItem CreateTableFieldItem(string fieldName)
        {
            return new AutoCompleteItem(fieldName, AutoCompleteItemType.TableField);
        }

        public static AutoCompleteItem CreateKeywordItem(string keyword)
        {
            return new AutoCompleteItem(keyword, AutoCompleteItemType.Keyword);
        }

        /// <summary>
        /// Every public factory enters here, and this constructor passes null for both appendix
        /// parts.
        /// </summary>
        AutoCompleteItem(string itemName, AutoCompleteItemType type)
            : this(itemName, type, appendixPart1: null, appendixPart2: null)
        {
        }

        AutoCompleteItem(string itemName, AutoCompleteItemType type, string appendixPart1, string appendixPart2)
        {
            // A null name throws ArgumentNullException, so Name and ToString never return null.
            if (itemName == null)
            {
                throw new ArgumentNullException(nameof(itemName));
            }
            this.name = itemName;
            this.Type = type;
            this.AppendixPart1 = appendixPart1;
            this.AppendixPart2 = appendixPart2;
        }

        public bool IsSystemItem { get; private set; }

        public AutoCompleteItemType Type { get; private set; }

        public string AppendixPart1 { get; private set; }

        public string AppendixPart2 { get; private set; }

        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Returns the bare name, so a record field item renders with its ": " suffix.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        public enum AutoCompleteItemType
        {
            SimpleVariable,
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
    }
}
