/*
 * Exposes one grid cell's text and color as a read-only struct over a GridTableRow. The int is the
 * key passed to the row's Value and ColorOfCell lookups, and -1 marks a cell with no value of its
 * own.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Values;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public readonly struct GridCellViewModel
    {
        private readonly GridTableRow _row;
        private readonly int _value;

        public GridCellViewModel(GridTableRow row, int value)
        {
            _row = row;
            _value = value;
        }

        public string Text => _value == -1 ? string.Empty : _row.Value(_value);

        public IMaybe<ColorCode> CellColor
        {
            get
            {
                // With no value of its own, the cell shows empty text and simply takes the row
                // color.
                if (_value == -1)
                    return _row.Color();

                // A cell color, when present, overrides the row color. When ColorOfCell returns
                // nothing, the cell falls back to the row's Color().
                var cellColor = _row.ColorOfCell(_value);
                return cellColor.IsSome() ? cellColor : _row.Color();
            }
        }
    }
}
