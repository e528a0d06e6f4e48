/*
 * Supplies row heights for a grid. Create picks a per-row wrapping map when any column breaks
 * text, and otherwise a map that gives every row one shared measured height. Both maps measure
 * through the text measurer and compute only on first request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;

public static class RowHeightMap {
    public static IRowHeightMap Create(System.Func<GridRowId, GridTableRow> getRow, GridTableLayout layout, ITextMeasurer measurer, int maxLines) {
        if (layout.ColumnTextModes.Any(mode => mode == ColumnTextMode.Break)) {
            // The lambdas index into the layout on each call, so column indices passed to them
            // must lie within ColumnWidths and ColumnTextModes.
            return new WrappingRowHeightMap(getRow, measurer, maxLines, columnIndex => layout.ColumnWidths[columnIndex], columnIndex => layout.ColumnTextModes[columnIndex] == ColumnTextMode.Break);
        } else {
            return new UniformRowHeightMap(measurer);
        }
    }
}

public class UniformRowHeightMap : IRowHeightMap {
    readonly ITextMeasurer _measurer;
    readonly System.Lazy<int> _height;

    public UniformRowHeightMap(ITextMeasurer measurer) {
        _measurer = measurer;
        // The height is computed once on first use; false makes the Lazy non-thread-safe, so it
        // should be read from a single thread.
        _height = new System.Lazy<int>(CalculateUniformHeight, false);
    }

    public int GetRowHeight(GridRowId rowId) => _height.Value;

    int CalculateUniformHeight() =>
        _measurer.MeasureHeight("Example Text", 10000, false, 1);
}

public class WrappingRowHeightMap : IRowHeightMap {
    readonly Func<GridRowId, GridTableRow> _getRow;
    readonly ITextMeasurer _measurer;
    readonly int _maxLines;
    readonly Func<int, int> _getWidth;
    readonly Func<int, bool> _wrapText;
    readonly Lazy<int> _nonWrappingHeight;
    readonly Dictionary<GridRowId, int> _rowHeights = new();

    public WrappingRowHeightMap(Func<GridRowId, GridTableRow> getRow, ITextMeasurer textMeasurer, int maxLines, Func<int, int> getWidth, Func<int, bool> wrapText) {
        _getRow = getRow;
        _measurer = textMeasurer;
        _maxLines = maxLines;
        _getWidth = getWidth;
        _wrapText = wrapText;
        _nonWrappingHeight = new System.Lazy<int>(CalculateNonWrappingHeight);
    }

    /// <summary>
    /// Each row's height is kept in _rowHeights keyed by row id, with CalculateHeightOfRow as the
    /// factory for a row not yet stored.
    /// </summary>
    public int GetRowHeight(GridRowId rowId) =>
        _rowHeights.GetOrAdd(rowId, () => CalculateHeightOfRow(rowId));

    int CalculateHeightOfRow(GridRowId rowId) =>
        _getRow(rowId).AllValues().Select<string, int>(CalculateHeightOfCell).Max();

    int CalculateHeightOfCell(string value, int columnIndex) {
        if (!_wrapText(columnIndex)) {
            return _nonWrappingHeight.Value;
        } else {
            return _measurer.MeasureHeight(value, _getWidth(columnIndex), _wrapText(columnIndex), _maxLines);
        }
    }

    int CalculateNonWrappingHeight() =>
        _measurer.MeasureHeight("Example Text", 10000, false, 1);
}
