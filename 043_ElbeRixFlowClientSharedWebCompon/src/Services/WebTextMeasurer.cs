/*
 * Measures text widths for grid columns through a JavaScript function, so each column can fit its
 * widest text. Heights are not measured; MeasureHeight returns 50 for every input. Without a
 * loaded module, every column gets width 0.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services
{
    using Framework.Util;
    using Microsoft.JSInterop;
    using Presenter.Execution.Controls.Grid;
    using Presenter.Shared.Typography;
    using Presenter.ViewModels.Controls.Grid;
    using Presenter.ViewModels.Misc;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class WebTextMeasurer : ITextMeasurer
    {
        private readonly IMaybe<IJSObjectReference> _measureTextModule;
        private readonly TextMeasurerContext _context;
        private readonly GridRowHeight _rowHeightMode;

        public WebTextMeasurer(IMaybe<IJSObjectReference> measureTextModule, TextMeasurerContext context, GridRowHeight rowHeightMode)
        {
            _measureTextModule = measureTextModule;
            _context = context;
            _rowHeightMode = rowHeightMode;
        }

        public int MeasureHeight(string text, int width, bool wrapText, int maxLines)
        {
            // Not implementable in a really responsive manner with javascript interop, fallback
            return 50;
        }

        public async ValueTask<Dictionary<int, int>> MeasureWidths(Dictionary<int, List<string>> textsByColumn)
        {
            if (!_measureTextModule.TryGetValue(out var module))
            {
                return textsByColumn.ToDictionary(column => column.Key, column => 0);
            }

            // All texts are flattened into (column, text) pairs so that one interop call measures
            // them all, and their order matches the returned widths.
            var allTexts = textsByColumn.SelectMany(kv => kv.Value.Select(text => (kv.Key, text))).ToList();

            // Must be equal to the styling used
            //  => see MCardTextCellContent, MFilledCardTextCellContent
            var minifiedFont = "bold 14px Roboto";
            var defaultFont = "14px Roboto";
            var letterSpacing = "0.14994px";

            // The font string must match the cell styling, bold in the minified context, or the
            // measured widths will not fit the rendered text.
            var measuredWidths = await module.InvokeAsync<float[]>("measureTextWidths", allTexts.Select(t => t.Item2).ToArray(), _context == TextMeasurerContext.Minified ? minifiedFont : defaultFont, letterSpacing);

            // Adds padding on both sides plus a 2 pixel buffer that keeps a text from wrapping.
            // For example, a side padding of 8 adds 18.
            var additionalSize = (GridSpacingHelper.SidePadding(_rowHeightMode) * 2) + 2; // +2 ist ein kleiner Puffer, ohne diesen rutscht ein Text gerade trotzdem in die zweite Zeile

            // Each width is rounded up and clamped at 0, and each column takes its largest. For
            // example, widths 40.3 and 61.2 plus 18 give 59 and 80, so the column gets 80. Columns
            // with no texts get no entry here.
            return (from textWithColumn in allTexts select (Column:textWithColumn.Item1, Size: Math.Max(0, (int)Math.Ceiling(measuredWidths[Array.IndexOf(allTexts.ToArray(), textWithColumn)] + additionalSize))))
                    .GroupBy(item => item.Column)
                    .ToDictionary(group => group.Key, group => group.Max(item => item.Size));
        }
    }
}
