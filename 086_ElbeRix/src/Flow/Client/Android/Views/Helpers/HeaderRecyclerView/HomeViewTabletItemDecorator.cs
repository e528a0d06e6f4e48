/*
 * Spaces and labels the tablet home grid. GetItemOffsets pushes the first row down so that a short
 * grid sits near the vertical middle of the screen, and it adds room above any row that contains a
 * category item. OnDrawOver splits each category's position range into row segments and draws a
 * centred title between two gray lines above each visible segment. Spacing, screen height and item
 * size come from HomeViewTabletLayoutManager through UpdateDecoration, and the category ranges
 * come from the adapter's CategoryIndexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using ElbeRix.Flow.Client.Android.Helpers;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class HomeViewTabletItemDecorator : RecyclerView.ItemDecoration
    {
        private const int LINE_WEIGHT = 1;
        private const int FONT_SIZE = 16;
        private const int LINE_MARGIN = 10;

        /// <summary>
        /// Pixel values set by UpdateDecoration. They are all zero until the layout manager first
        /// calls it.
        /// </summary>
        private int spacing;
        private int screenHeight;
        private int itemHeight;

        public void UpdateDecoration(int spacing, int screenHeight, int itemHeight)
        {
            this.spacing = spacing;
            this.screenHeight = screenHeight;
            this.itemHeight = itemHeight;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            var layoutManager = (GridLayoutManager)parent.GetLayoutManager();
            var adapter = (HeaderRecyclerViewAdapter)parent.GetAdapter();

            // The first SpanCount adapter positions form the first row.
            var position = parent.GetChildAdapterPosition(view);

            var top = 0;
            if (position < layoutManager.SpanCount)
            {
                top += CalculateTopOffset(layoutManager, itemHeight);
            }

            // The 64 dp added here leaves room for the heading that DrawCategoryHeaders draws 32
            // dp above the row's first item.
            if (RowHasHeader(position, layoutManager.SpanCount, adapter.CategoryIndexes))
            {
                top += parent.Context.DpToPx(64);
            }

            outRect.Top = top;
        }

        /// <summary>
        /// Example with screen height 1200, item height 400 and spacing 40: one to three items in
        /// one row give (1200 - 400) / 2 - 120 = 280. Four items in two rows give 600 - 400 - 120 =
        /// 80. More items give 2 × 40 = 80.
        /// </summary>
        private int CalculateTopOffset(GridLayoutManager layoutManager, int itemHeight)
        {
            switch (layoutManager.ItemCount)
            {
                case 1:
                case 2:
                case 3:
                    return (screenHeight - itemHeight) / 2 - 3 * spacing;
                case 4:
                    return screenHeight / 2 - itemHeight - 3 * spacing;
                default:
                    return 2 * spacing;
            }
        }

        public override void OnDrawOver(Canvas canvas, RecyclerView parent, RecyclerView.State state)
        {
            // The cast requires the RecyclerView to use HomeViewTabletLayoutManager. The paints
            // are created and disposed on every draw pass.
            var layoutManager = (HomeViewTabletLayoutManager)parent.GetLayoutManager();
            var adapter = (HeaderRecyclerViewAdapter)parent.GetAdapter();

            using (var paintLines = new Paint(PaintFlags.AntiAlias))
            using (var paintText = new Paint(PaintFlags.AntiAlias))
            {
                paintLines.Color = Color.Gray;
                paintLines.StrokeWidth = parent.Context.DpToPx(LINE_WEIGHT);

                paintText.Color = Color.Gray;
                paintText.SetTypeface(Typeface.Default);
                paintText.TextSize = parent.Context.DpToPx(FONT_SIZE);

                // CategoryIndexes must be set before drawing, because iterating a null list throws
                // here.
                foreach (var tuple in adapter.CategoryIndexes)
                {
                    var startIndex = tuple.Item1;
                    var endIndex = tuple.Item2;
                    var value = tuple.Item3.ToUpperInvariant();

                    // Walks one category range row by row. With 3 columns, a category covering
                    // positions 2 to 6 is drawn as the segments 2-2, 3-5 and 6-6.
                    do
                    {
                        var positionInRow = startIndex % layoutManager.SpanCount;
                        var endRowIndex = startIndex + (layoutManager.SpanCount - positionInRow) - 1;
                        var endPosition = Math.Min(endRowIndex, endIndex);

                        // Views are found only for positions that are laid out, so segments
                        // scrolled off screen are skipped.
                        var startView = layoutManager.FindViewByPosition(startIndex);
                        var endView = layoutManager.FindViewByPosition(endPosition);

                        if (startView != null && endView != null)
                        {
                            DrawCategoryHeaders(canvas, startView, endView, paintLines, paintText, value);
                        }

                        startIndex = endPosition + 1;

                    } while (startIndex <= endIndex);
                }
            }
        }

        /// <summary>
        /// Draws the title centred between startView's left edge and endView's right edge, with a
        /// line filling each side and a 20 dp gap next to the text.
        /// </summary>
        private void DrawCategoryHeaders(Canvas canvas, View startView, View endView, Paint linePaint, Paint textPaint, string title)
        {
            var y = startView.Top - startView.DpToPx(32);

            var additionalOffset = startView.DpToPx(20);

            // Half the segment width minus the gap is the most space the title may take. For
            // example, a 600 px segment with a 40 px gap allows 280 px.
            var availableSpace = (endView.Right - startView.Left - additionalOffset) / 2;
            var textWidth = textPaint.MeasureText(title);

            if (textWidth > availableSpace)
            {
                // Shortens the title through TextMeasurementHelpers.Ellipsis with a decreasing
                // index until its measured width fits the available space.
                var startIndexToEllipse = title.Length - 1;

                while (textPaint.MeasureText(TextMeasurementHelpers.Ellipsis(title, startIndexToEllipse)) > availableSpace)
                {
                    startIndexToEllipse--;
                }

                // Titles whose fitted index is above LINE_MARGIN are cut three more characters for
                // extra room. Shorter ones keep the fitted length.
                if (startIndexToEllipse > LINE_MARGIN)
                {
                    title = TextMeasurementHelpers.Ellipsis(title, startIndexToEllipse - 3);
                }
                else
                {
                    title = TextMeasurementHelpers.Ellipsis(title, startIndexToEllipse);
                }
            }

            var measuredTextWidth = textPaint.MeasureText(title);

            var textStart = startView.Left + (endView.Right - startView.Left - measuredTextWidth) / 2;
            var textEnd = textStart + measuredTextWidth;

            canvas.DrawLine(startView.Left, y, textStart - additionalOffset, y, linePaint);
            // The baseline sits half the text size below the line, so the text lines up roughly
            // with the two lines.
            canvas.DrawText(title, textStart, y + textPaint.TextSize / 2, textPaint);
            canvas.DrawLine(textEnd + additionalOffset, y, endView.Right, y, linePaint);
        }

        /// <summary>
        /// Returns true when any category range overlaps the row that holds pos. With 3 columns,
        /// pos 7 is in row 6-8, so a category 5-6 counts and a category 9-12 does not.
        /// </summary>
        private bool RowHasHeader(int pos, int spanCount, List<Tuple<int, int, string>> categoryIndexes)
        {
            var startRowIndex = pos / spanCount * spanCount;
            var endRowIndex = startRowIndex + spanCount - 1;
            return categoryIndexes.Any(c => c.Item2 >= startRowIndex && c.Item1 <= endRowIndex);
        }
    }
}
