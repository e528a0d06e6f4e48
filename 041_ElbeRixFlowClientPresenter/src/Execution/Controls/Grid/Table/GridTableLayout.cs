/*
 * Computes a grid table layout: a pixel width, a text mode and an alignment for each column.
 * Fit-mode columns are sized by measuring the header text (row 0) and the body texts (rows from 1)
 * with separate measurers, capped at a fraction of the total width. Every other column takes a
 * fixed size looked up from its size mode. Any width left over is then spread evenly across all
 * columns, and the three per-column lists are copied into an immutable layout object.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public class GridTableLayout
    {
        public IReadOnlyList<int> ColumnWidths { get; }
        public IReadOnlyList<ColumnTextMode> ColumnTextModes { get; }
        public IReadOnlyList<Shared.Typography.TextAlignment> ColumnTextAlignments { get; }

        public static async ValueTask<GridTableLayout> Calculate(
            ITextMeasurer headerMeasurer,
            ITextMeasurer bodyMeasurer,
            IGridLayoutSource grid,
            int totalWidth,
            float maxFitWidthFactor,
            IColumnSizeLookup sizeLookup)
        {
            var modes = grid.ColumnIndexes()
                .Select(grid.TextMode);

            // This is the cap for any fit column. For example, totalWidth 1000 and factor 0.4 give
            // 400; the cast truncates toward zero.
            var maxFitWidth = (int)(totalWidth * maxFitWidthFactor);

            var columnsByFit = FindColumnsByTextMode(grid, mode => mode == ColumnTextMode.Fit)
                .ToList();

            var fitColumnWidths = await FindFitWidths(grid, headerMeasurer, bodyMeasurer, columnsByFit, maxFitWidth);
            var sumFitWidths = fitColumnWidths.Values.Sum();

            var nonFitColumnWidths = FindColumnsByTextMode(grid, mode => mode != ColumnTextMode.Fit)
                .ToDictionary(index => index, index => FindStandardSize(grid, index, sizeLookup));
            var sumNonFitColumnWidths = nonFitColumnWidths.Values.Sum();

            // This can be negative when measured and standard widths together exceed totalWidth.
            // In that case nothing is added, and no column is shrunk.
            var widthLeft = totalWidth - (sumFitWidths + sumNonFitColumnWidths);

            // The two predicates are complements, so each index sits in exactly one dictionary,
            // and the indexer fallback always finds a non-fit width.
            var widths = grid.ColumnIndexes()
                .Select(index => fitColumnWidths.GetOrNone(index).Otherwise(() => nonFitColumnWidths[index]))
                .ToList();

            if (widthLeft > 0)
            {
                for (int i = 0; i < widths.Count; i++)
                {
                    // Integer division spreads the rest evenly. For example, 100 left over 3
                    // columns adds 33 to each, and the remaining 1 pixel stays unassigned.
                    widths[i] += widthLeft / widths.Count;
                }
            }
            
            var textAlignments = grid.ColumnIndexes()
                .Select(grid.Alignment);

            return new GridTableLayout(widths, modes, textAlignments);
        }

        private static async ValueTask<Dictionary<int, int>> FindFitWidths(
            IGridLayoutSource source, 
            ITextMeasurer headerMeasurer, 
            ITextMeasurer bodyMeasurer,
            List<int> columnsToMeasure, 
            int maxFitWidth)
        {
            var headerTexts = new Dictionary<int, List<string>>(columnsToMeasure.Count);
            var bodyTexts = new Dictionary<int, List<string>>(columnsToMeasure.Count);
            foreach (var columnIndex in columnsToMeasure)
            {
                // Row 0 counts as the header. Only its cell goes to the header measurer; rows from
                // 1 onwards go to the body measurer.
                headerTexts[columnIndex] = new List<string>()
                {
                    source.ValueOfCell(0, columnIndex),
                };
                bodyTexts[columnIndex] = source.RowIndexes()
                    .Where(rowIndex => rowIndex > 0)
                    .Select(rowIndex => source.ValueOfCell(rowIndex, columnIndex))
                    .ToList();
            }

            var headerWidths = await headerMeasurer.MeasureWidths(headerTexts);
            var bodyWidths = await bodyMeasurer.MeasureWidths(bodyTexts);

            // A column's fit width is the wider of its header and body measurements, clamped to
            // maxFitWidth. A column absent from a measurer's result counts as 0. Example: header
            // 80, body 150, cap 120 gives 120.
            return columnsToMeasure.ToDictionary(
                columnIndex => columnIndex,
                columnIndex => System.Math.Min(maxFitWidth, System.Math.Max(
                    headerWidths.TryGetValue(columnIndex, out var h) ? h : 0,
                    bodyWidths.TryGetValue(columnIndex, out var b) ? b : 0)));
        }

        private static int FindStandardSize(IGridLayoutSource source, int column, IColumnSizeLookup lookup)
        {
            var sz = source.SizeMode(column);

            return lookup.SizeFor(sz);
        }

        /// <summary>
        /// Filters column indexes by the given text-mode predicate. Calculate uses it twice, with
        /// complementary predicates, to split fit and non-fit columns.
        /// </summary>
        private static IEnumerable<int> FindColumnsByTextMode(
            IGridLayoutSource source, 
            System.Func<ColumnTextMode, bool> pred)
            => source.ColumnIndexes().Where(i => pred(source.TextMode(i)));

        /// <summary>
        /// Materialises each deferred LINQ sequence from Calculate into a list, so the source is
        /// queried once here and the layout stays fixed afterwards.
        /// </summary>
        private GridTableLayout(
            IEnumerable<int> columnWidths,
            IEnumerable<ColumnTextMode> textModes,
            IEnumerable<Shared.Typography.TextAlignment> textAlignments)
        {
            ColumnWidths = columnWidths.ToList();
            ColumnTextModes = textModes.ToList();
            ColumnTextAlignments = textAlignments.ToList();
        }
    }
}
