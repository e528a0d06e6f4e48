using System.Collections.Generic;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Variables;
using System.Xml.Serialization;

namespace ElbeRix.Workflow.Factories
{
    /// <summary>
    /// A base class for factories that make controls that are contained in a table-like structure. Eg. a data grid or a check-box list or similar.
    /// </summary>
    public abstract class ColumnListFactoryBase : ControlFactory
    {

        /// <summary>
        /// Controls the data types for the different columns.
        /// </summary>
        public enum TextColumnValueType
        {
            /// <summary>
            /// The text.
            /// </summary>
            Text = 0x0, 

            /// <summary>
            /// The number.
            /// </summary>
            Number = 0x1, 

            /// <summary>
            /// The currency.
            /// </summary>
            Currency = 0x2, 

            /// <summary>
            /// The date time.
            /// </summary>
            DateTime = 0x3
        }

        /// <summary>
        /// Base class for the different kinds of columns.
        /// </summary>
        [XmlInclude(typeof(TextGridFactoryColumnDefinition))]
        [XmlInclude(typeof(ValueListGridFactoryColumnDefinition))]
        [XmlInclude(typeof(ComputedGridFactoryColumnDefinition))]
        [XmlInclude(typeof(CheckboxGridFactoryColumnDefinition))]
        public abstract class GridFactoryColumnDefinition
        {
            /// <summary>
            /// Gets or sets the name of the column. This is a system name used to refer to the column programmatically.
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// Gets or sets the title.
            /// </summary>
            public MultilanguageString Title { get; set; }
        }

        /// <summary>
        /// Defines a text column
        /// </summary>
        public class TextGridFactoryColumnDefinition : GridFactoryColumnDefinition
        {
            /// <summary>
            /// Gets or sets the default value.
            /// </summary>
            public VariableString DefaultValue { get; set; }
            /// <summary>
            /// Gets or sets if the column can be edited.
            /// </summary>
            public bool IsEditable { get; set; }
            /// <summary>
            /// Gets or sets if this column's default value can be edited when a new row is added.
            /// </summary>
            public bool IsEditableForNewRows { get; set; }
            /// <summary>
            /// Gets or sets if this column is visible.
            /// </summary>
            public bool IsVisible { get; set; }
            /// <summary>
            /// Gets or sets if a value is mandatory.
            /// </summary>
            public bool IsMandatory { get; set; }
            /// <summary>
            /// Gets or sets the value type to validate input against.
            /// </summary>
            public TextColumnValueType ValueType { get; set; }
            /// <summary>
            /// Gets or sets the format string to be used when displaying values.
            /// </summary>
            public string FormatString { get; set; }
            /// <summary>
            /// Gets or sets a value indicating whether input for this column should be forced to uppercase.
            /// </summary>
            public bool ForceUppercase { get; set; }
        }
        
        /// <summary>
        /// The checkbox column definition.
        /// </summary>
        public class CheckboxGridFactoryColumnDefinition : GridFactoryColumnDefinition
        {
            /// <summary>
            /// Gets or sets the flag indicating whether the checkbox is checked by default.
            /// </summary>
            public bool CheckedByDefault { get; set; }

            /// <summary>
            /// Gets or sets the flag indicating whether the checkbox is editable in new rows.
            /// </summary>
            /// <value>The is editable in new rows.</value>
            public bool IsEditableForNewRows { get; set; }
        }

        /// <summary>
        /// Defines a valuelist column.
        /// </summary>
        public class ValueListGridFactoryColumnDefinition : GridFactoryColumnDefinition
        {
            /// <summary>
            /// Gets or sets the value list template.
            /// </summary>
            public VariableString KeyValueListTemplate { get; set; }
            /// <summary>
            /// Gets or sets the dependencies.
            /// </summary>
            public List<string> Dependencies { get; set; }
            /// <summary>
            /// Gets or sets a value indicating whether the value required.
            /// </summary>
            public bool IsMandatory { get; set; }
            /// <summary>
            /// Gets or sets a value indicating whether the value can be edited when new rows are added.
            /// </summary>
            public bool IsEditableForNewRows { get; set; }
        }

        /// <summary>
        /// Defines a computed column.
        /// </summary>
        public class ComputedGridFactoryColumnDefinition : GridFactoryColumnDefinition
        {
            /// <summary>
            /// Gets or sets the value template.
            /// </summary>
            public VariableString ValueTemplate { get; set; }
            /// <summary>
            /// Gets or sets the dependencies.
            /// </summary>
            public List<string> Dependencies { get; set; }
            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="ComputedGridFactoryColumnDefinition"/> is visible.
            /// </summary>
            /// <value>
            /// <c>true</c> if visible; otherwise, <c>false</c>.
            /// </value>
            public bool IsVisible { get; set; }
            /// <summary>
            /// Gets or sets the type of value to expect.
            /// </summary>
            public TextColumnValueType ValueType { get; set; }
            /// <summary>
            /// Gets or sets the format string used when displaying values.
            /// </summary>
            public string FormatString { get; set; }
        }
    }
}
