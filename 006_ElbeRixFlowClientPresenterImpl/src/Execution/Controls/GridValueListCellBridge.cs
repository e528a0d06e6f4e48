/*
 * Adapts a value-list cell to the presenter, which works with positions in a list of display texts
 * rather than with entry keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.ValueList;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class GridValueListCellBridge : CellBridge, IGridValueListCellQuerist, IGridValueListCellMutator
    {
        private readonly ValueListCell _cell;

        public GridValueListCellBridge(ValueListCell cell, Func<Task> valueUpdateAction) : base(valueUpdateAction, new ExceptionCatcher(), cell)
        {
            _cell = cell;
        }

        public string Title()
        {
            return _cell.ColumnTitle;
        }
        
        public IReadOnlyList<string> Items()
        {
            // A missing value list gives an empty list; otherwise the order matches the cell's
            // entries, which lets a position map back to its entry.
            return _cell.ValueListOrNull?.Select(e => e.DisplayText).ToList() ?? new List<string>();
        }
        
        /// <summary>
        /// Index 0 therefore means either the first entry or no selection; otherwise the index is
        /// found by comparing each entry's key with the selected key.
        /// </summary>
        public int SelectedIndex()
        {
            // Must return 0 if no value is selected.
            return _cell.SelectedEntryKeyOrNull == null ? 0 : _cell.ValueListOrNull.FirstIndexWhere(e => e.Key == _cell.SelectedEntryKeyOrNull);
        }
        
        public async Task SetSelectedIndex(int index)
        {
            // The index is applied to the same list that Items() reads, so after Items() gives
            // ["A","B"], index 1 selects the entry shown as "B".
            await AsyncChangeValue(() => _cell.SetSelectedEntryOrNull(_cell.ValueListOrNull[index]));
        }
    }
}
