/*
 * Adapts a table querist into a layout source with a header row followed by at most a fixed number
 * of data rows. Row 0 yields column titles, later rows map in order onto the querist's row ids,
 * and column settings pass straight through.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public class GridLayoutSource : IGridLayoutSource
    {
        private readonly IGridTableQuerist _querist;
        private readonly int _numberOfRowsToInspect;

        public GridLayoutSource(IGridTableQuerist querist, int numberOfRowsToInspect)
        {
            _querist = querist;
            _numberOfRowsToInspect = numberOfRowsToInspect;
        }

        public int NumberOfColumns()
        {
            return _querist.NumberOfColumns();
        }

        public int NumberOfRows()
        {
            // Adds one for the header row: a limit of 20 with 5 rows gives 6, and with 50 rows
            // gives 21.
            return Math.Min(_numberOfRowsToInspect, _querist.RowsIds().Count()) + 1;
        }

        public ColumnSizeMode SizeMode(int column)
        {
            return _querist.SizeModeForColumn(column);
        }

        public ColumnTextMode TextMode(int column)
        {
            return _querist.TextModeForColumn(column);
        }

        public string ValueOfCell(int row, int column)
        {
            if (row == 0)
            {
                return _querist.TitleOfColumn(column);
            }

            // Subtracts one to skip the header, so row 1 reads the first row id; row ids are
            // fetched again on every cell.
            return _querist.ValueOfCell(_querist.RowsIds().ElementAt(row-1), column);
        }

        public TextAlignment Alignment(int column)
        {
            return _querist.AlignmentForColumn(column);
        }
    }
}
