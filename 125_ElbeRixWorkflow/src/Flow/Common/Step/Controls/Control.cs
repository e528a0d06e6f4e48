/*
 * Defines the data objects for step controls. Each class holds the prompt, value and options for
 * one kind of input or display, and Control supplies the shared Target and IsFocusable. The only
 * behaviour is in the constructors that set defaults, in DatePicker's date-to-text conversion and
 * in the row factories Grid and EditList give ColumnListBase. XML serialization relies on the
 * public getters and setters plus the XmlInclude list on Control.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Common.Step.Controls
{
    /// <summary>
    /// XmlSerializer recognizes a subclass behind a Control-typed reference only when it is listed
    /// here. A new control that must serialize that way needs its own entry.
    /// </summary>
    [XmlInclude(typeof(CheckBox))]
    [XmlInclude(typeof(DatePicker))]
    [XmlInclude(typeof(Header))]
    [XmlInclude(typeof(Icon))]
    [XmlInclude(typeof(ImagePicker))]
    [XmlInclude(typeof(ListPresentation))]
    [XmlInclude(typeof(TablePresentation))]
    [XmlInclude(typeof(Link))]
    [XmlInclude(typeof(RecordField))]
    [XmlInclude(typeof(ListSelection))]
    [XmlInclude(typeof(MenuSelection))]
    [XmlInclude(typeof(NumericBox))]
    [XmlInclude(typeof(TextBlock))]
    [XmlInclude(typeof(TextBox))]
    [XmlInclude(typeof(YesNo))]
    [XmlInclude(typeof(TimePicker))]
    [XmlInclude(typeof(FilePicker))]
    [XmlInclude(typeof(LocationInput))]
    [XmlInclude(typeof(Grid))]
    [XmlInclude(typeof(EditList))]
    public abstract class Control
    {
        public string Target { get; set; }
        /// <summary>
        /// Defaults to false. NumericBox and TextBox set it to true in their constructors.
        /// </summary>
        public bool IsFocusable { get; set; }
    }

    public class DatePicker : Control
    {
        /// <summary>
        /// Hidden from XML; the date travels through __Value instead.
        /// </summary>
        [XmlIgnore]
        public DateTime Value { get; set; }
        /// <summary>
        /// Written as year-month-day text, so any time of day is lost on a round trip. Reading uses
        /// DateTime.Parse with the current culture and throws FormatException on text it cannot
        /// parse.
        /// </summary>
        [XmlElement("Value")]
        public string __Value
        {
            get { return Value.ToString("yyyy-MM-dd"); }
            set { Value = DateTime.Parse(value); }
        }
        public string Prompt { get; set; }
        public bool AllowEmpty { get; set; }
        /// <summary>
        /// Value is a non-nullable DateTime and always serializes as a date, even when it was never
        /// set. This flag is stored independently of it.
        /// </summary>
        public bool HasValue { get; set; }
    }

    public class EditList : ColumnListBase<EditList.EditListRow>
    {
        public bool OptIn { get; set; }
        public string Prompt { get; set; }

        public ILiveValue LargeTextTemplate { get; set; }
        public ILiveValue SmallTextTemplate { get; set; }

        /// <summary>
        /// ColumnListBase.AddRow calls this for every new row, so the list holds EditListRow
        /// instances.
        /// </summary>
        protected override EditListRow CreateRow()
        {
            return new EditListRow();
        }

        /// <summary>
        /// Adds nothing to Row; it only gives the generic list a concrete row type.
        /// </summary>
        public class EditListRow : Row
        {
        }
    }

    public class ExternalApplicationInput : Control
    {
        public string ButtonText { get; set; }
        public string ButtonCommand { get; set; }
        public string Value { get; set; }
        public string CommandArgs { get; set; }
        public ExternalAppAfterReadAction AfterReadAction { get; set; }
    }

    public class FileBox : Control
    {
        public FileBox()
        {
            // Starts with an empty list so references can be added without a null check.
            FileReferences = new List<FileReference>();
        }

        public string Prompt { get; set; }
        public bool AllowAdd { get; set; }
        public bool AllowDelete { get; set; }
        public List<FileReference> FileReferences { get; set; }

        public class FileReference
        {
            public string Name { get; set; }
            /// <summary>
            /// File content is obtained by calling this delegate for a Stream rather than being
            /// held as bytes.
            /// </summary>
            public Func<System.IO.Stream> StreamFunc { get; set; }
            public bool IsNew { get; set; }
        }
    }

    public class FilePicker : Control
    {
        public string Prompt { get; set; }
        public string AcceptedSuffixes { get; set; }
        public bool AcceptAnyFileType { get; set; }
        public bool MultiSelect { get; set; }

        /// <summary>
        /// Not initialized, so it is null until assigned.
        /// </summary>
        public List<string> Paths { get; set; }
    }

    public class Grid : ColumnListBase<Grid.GridRow>
    {
        public string Prompt { get; set; }

        /// <summary>
        /// AddRow calls this, so the grid's rows are GridRow instances, which add nothing to Row.
        /// </summary>
        protected override GridRow CreateRow()
        {
            return new GridRow();
        }

        public class GridRow : Row
        {
        }
    }

    public class Header : Control
    {
        public string Prompt { get; set; }
    }

    public class Icon : Control
    {
        public string Name { get; set; }
    }

    public class ImagePicker : Control
    {
        /// <summary>
        /// XmlSerializer writes a byte array as base64 text.
        /// </summary>
        public byte[] Value { get; set; }
        public string Prompt { get; set; }
    }

    public class Link : Control
    {
        public string LargeText { get; set; }
        public string SmallText { get; set; }
        public string Uri { get; set; }
        public string Type { get; set; }
    }

    public class ListPresentation : Control
    {
        public string Prompt { get; set; }
        public string GroupFieldId { get; set; }
        public List<ListPresentationRow> Rows { get; set; }

        public class ListPresentationRow
        {
            public string LargeText { get; set; }
            public string SmallText { get; set; }
            public string ItemStyle { get; set; }
            public string HyperlinkTarget { get; set; }
            public string GroupText { get; set; }
            public bool IsSelected { get; set; }
        }
    }

    public class ListSelection : Control
    {
        public ListSelection()
        {
            // SelectedIndices starts empty, but Groups is left null until assigned.
            SelectedIndices = new List<int>();
        }

        public string Source { get; set; }
        public string Prompt { get; set; }
        public string GroupFieldId { get; set; }
        public bool SelectKeyFieldOnly { get; set; }
        public string KeyFieldId { get; set; }
        public bool AllowOutsideKeys { get; set; }
        public List<int> SelectedIndices { get; set; }
        public bool MultiSelect { get; set; }
        public bool AutoShow { get; set; }
        public List<ListSelectionGroup> Groups { get; set; }

        public class ListSelectionGroup
        {
            public ListSelectionGroup()
            {
                // Rows starts empty so a group can be filled straight away.
                Rows = new List<ListSelectionRow>();
            }

            public string Text { get; set; }
            public List<ListSelectionRow> Rows { get; set; }
        }

        public class ListSelectionRow
        {
            public string LargeText { get; set; }
            public string SmallText { get; set; }
            public string GroupText { get; set; }
            public string ItemStyle { get; set; }
            public int GlobalIndex { get; set; }
            public bool IsSelected { get; set; }
            public Guid Guid { get; set; }
        }
    }

    public class LocationInput : Control
    {
        public string Text { get; set; }
        public string FailureText { get; set; }
        public bool AllowFailure { get; set; }
        public string Value { get; set; }
        public string Coordinates { get; set; }
    }

    public class MenuSelection : Control
    {
        public MenuSelection()
        {
            // -1 lies outside any Rows index, so a new menu starts with no valid selected row.
            SelectedIndex = -1;
        }

        public string Source { get; set; }
        public string Prompt { get; set; }
        public string KeyFieldId { get; set; }
        public List<string> Rows { get; set; }
        public int SelectedIndex { get; set; }
        public bool HasEmptyOption { get; set; }
        public string EmptyOptionText { get; set; }
        public bool AllowEmptyOptionSelection { get; set; }
    }

    public class NumericBox : Control
    {
        public NumericBox()
        {
            // Overrides the false default inherited from Control.
            IsFocusable = true;
        }

        /// <summary>
        /// Nullable, so an absent number stays distinct from zero.
        /// </summary>
        public decimal? Value { get; set; }
        public string Prompt { get; set; }
    }

    public class RecordField : Control
    {
        public string Label { get; set; }
        public string Text { get; set; }
        public bool UseLargeFont { get; set; }
        public bool UseFullWidth { get; set; }
    }

    public class Signature : Control
    {
        public string Prompt { get; set; }
        public byte[] Value { get; set; }
    }

    public class TablePresentation : Control
    {
        public string Prompt { get; set; }
        public List<TablePresentationColumn> Columns { get; set; }
        public List<TablePresentationRow> Rows { get; set; }

        public class TablePresentationColumn
        {
            public string Title { get; set; }
            public bool NumericSorting { get; set; }
            public int Size { get; set; }
        }

        public class TablePresentationRow
        {
            public List<TablePresentationCell> Cells { get; set; }
        }

        public class TablePresentationCell
        {
            public string Value { get; set; }
            public string Style { get; set; }
        }
    }

    public class TextBlock : Control
    {
        public string Prompt { get; set; }
    }

    public class TextBox : Control
    {
        public TextBox()
        {
            IsFocusable = true;
        }

        public string Value { get; set; }
        public bool AllowEmpty { get; set; }
        public bool Multiline { get; set; }
        public bool ForceUppercase { get; set; }
        public bool EnableSuggestions { get; set; }
        public bool AutoTrim { get; set; }
        public bool PasswordMask { get; set; }
        public string Prompt { get; set; }
    }

    public class TimePicker : Control
    {
        public string Value { get; set; }
        public string Prompt { get; set; }
    }

    public class YesNo : Control
    {
        /// <summary>
        /// Value, Option1Value and Option2Value are free strings, and nothing in this class ties
        /// Value to either option.
        /// </summary>
        public string Value { get; set; }
        public string Prompt { get; set; }
        public string Option2Text { get; set; }
        public string Option1Text { get; set; }
        public string Option1Value { get; set; }
        public string Option2Value { get; set; }
        public bool RefuseOption1 { get; set; }
    }
}
