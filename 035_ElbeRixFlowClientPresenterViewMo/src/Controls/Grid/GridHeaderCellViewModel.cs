/*
 * Describes one grid column header. Text, sort state, edit flag, column type and text layout are
 * fixed at construction. Width is read through a supplied delegate on every get, so it follows the
 * column's current size. The click action is wrapped in a Cmd and exposed as ClickCommand for
 * binding.
 */
using System;
using System.Windows.Input;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public class GridHeaderCellViewModel
    {
        /// <summary>
        /// Invoked on each Width read; the result is never cached.
        /// </summary>
        readonly Func<int> _getWidth;
        readonly Cmd _click;

        public GridHeaderCellViewModel(
            string text,
            Func<int> getWidth,
            bool isSorted,
            bool sortDescending,
            Action clickAction,
            bool isEditable,
            GridColumnType columnType,
            TextAlignment textAlignment = default,
            ColumnTextMode textMode = default)
        {
            Text = text;
            IsSorted = isSorted;
            SortDescending = sortDescending;
            IsEditable = isEditable;
            ColumnType = columnType;
            TextAlignment = textAlignment;
            TextMode = textMode;
            _getWidth = getWidth;
            _click = new Cmd(clickAction, true);
        }

        public ICommand ClickCommand { get { return _click; } }
        public string Text { get; }
        public int Width { get { return _getWidth(); } }
        public bool IsSorted { get; }
        public bool SortDescending { get; }
        /// <summary>
        /// Checkbox and Radio columns are never sortable. Every other GridColumnType value counts
        /// as sortable, including any value added to the enum later.
        /// </summary>
        public bool IsSortable { get { return !(ColumnType == GridColumnType.Checkbox || ColumnType == GridColumnType.Radio); } }
        public bool IsEditable { get; }
        public GridColumnType ColumnType { get; }
        public TextAlignment TextAlignment { get; }
        public ColumnTextMode TextMode { get; }
    }
}
