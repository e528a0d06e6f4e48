/*
 * Describes the columns of a column list. ColumnListBase checks the concrete type:
 * ComputedColumnDefinition columns are left out of change tracking, and CheckboxColumnDefinition
 * cells are reduced to "0" or "1" in row dictionaries.
 */
namespace ElbeRix.Flow.Common.Step.Controls.Columns
{
    public abstract class ColumnDefinition
    {
        /// <summary>
        /// This is the key in GetRowDictionary. It must be unique within one list, and it must not
        /// be RowState when change tracking is on.
        /// </summary>
        public string Name { get; set; }
        public string Title { get; set; }
    }

    public class TextColumnDefinition : ColumnDefinition
    {
        public string DefaultValue { get; set; }
        public bool IsEditable { get; set; }
        public bool IsEditableForNewRows { get; set; }
        public bool IsVisible { get; set; }
        public bool IsMandatory { get; set; }
        public bool ForceUppercase { get; set; }
        public TextColumnValueType ValueType { get; set; }
        public string FormatString { get; set; }
    }

    public class CheckboxColumnDefinition : ColumnDefinition
    {
        public bool CheckedByDefault { get; set; }
        public bool IsEditableForNewRows { get; set; }
    }

    public class ValueListColumnDefinition : ColumnDefinition
    {
        public ILiveValue KeyValueListTemplate { get; set; }
        public bool IsMandatory { get; set; }
        public bool IsEditableForNewRows { get; set; }
    }

    public class ComputedColumnDefinition : ColumnDefinition
    {
        public ILiveValue ValueTemplate { get; set; }
        public bool IsVisible { get; set; }
        public TextColumnValueType ValueType { get; set; }
        public string FormatString { get; set; }
    }
}
