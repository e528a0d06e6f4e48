/*
 * Lays out a two-dimensional scrollable grid inside a RecyclerView: one header row, one row per
 * data row and an optional leading checkbox column, flattened into adapter positions column by
 * column. SetGridMeasureSpecs must run before measuring or layout; it computes column widths first
 * and then row heights, which depend on those widths. OnLayoutChildren places only the cells
 * inside a visible index window. Each scroll clamps the offset, shifts the attached children and
 * recomputes the window. It then recycles cells that left the window and adds those that entered
 * it, comparing against the previous window saved before recalculation. Horizontal scrolls also
 * update the more-content indicator and raise ScrolledHorizontal.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Execution.Controls.GridView;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.Controls.GridView;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView
{
    public class GridControlLayoutManager : RecyclerView.LayoutManager
    {
        private readonly GridViewModel viewModel;

        /// <summary>
        /// Sum of all scaled column widths plus the checkbox column; the right scroll limit is this
        /// minus gridDisplayWidth.
        /// </summary>
        private int summarizedGridWidth;
        private int gridDisplayHeight;
        private int gridDisplayWidth;
        /// <summary>
        /// Current scroll offsets in pixels; cell rectangles are computed by subtracting them from
        /// cumulative widths and heights.
        /// </summary>
        private int scrollXPosition;
        private int scrollYPosition;
        /// <summary>
        /// Final width per data column, indexed from 0, after stretching by extraSpaceFactor; the
        /// checkbox column is not included.
        /// </summary>
        private float[] columnMaxWidths;
        /// <summary>
        /// Height and line count per data row, the tallest over all columns; the header row is not
        /// in this array and uses the scaled MIN_ROW_HEIGHT instead.
        /// </summary>
        private RowHeightAndLineCount[] breakRowMaxHeights;
        /// <summary>
        /// Total of all data row heights plus the header row height.
        /// </summary>
        private float summarizedHeight;
        private float extraSpaceFactor;

        public event EventHandler<HorizontalScrollEventArgs> ScrolledHorizontal;

        /// <summary>
        /// Extra height, multiplied by the device scale, added to the vertical scroll limit so the
        /// content can be scrolled that far past its own bottom.
        /// </summary>
        private float actionBarManualHeight = 64;
        private readonly Context context;
        private readonly bool enableVerticalScroll;
        private readonly int actionBarHeight;

        /// <summary>
        /// Unscaled widths for the Small, Medium and any other size class; ColumnWidths multiplies
        /// them by the device scale and adds 25.
        /// </summary>
        private readonly int SMALL_COLUMN_SIZE = 50;
        private readonly int MEDIUM_COLUMN_SIZE = 120;
        private readonly int LARGE_COLUMN_SIZE = 250;

        /// <summary>
        /// Checkbox column width, scaled once when the field is initialised.
        /// </summary>
        private readonly int SELECTABLE_COLUMN_WIDTH = (int)(42 * FlowApplication.DeviceScaleFactor);
        /// <summary>
        /// Header row height and default data row height before scaling.
        /// </summary>
        private readonly int MIN_ROW_HEIGHT = 30;
        /// <summary>
        /// Subtracted, scaled, from the screen height to get the display height when vertical
        /// scrolling is enabled.
        /// </summary>
        private readonly int BOTTOM_TOOLBAR_HEIGHT = 70;
        /// <summary>
        /// Own list built from the enumerable at construction, so later changes to that enumerable
        /// are not seen; row counts and cell texts come from here.
        /// </summary>
        private readonly List<GridRow> dataSource;

        public GridControlLayoutManager(GridViewModel viewModel, ISetShowMoreIndicator setShowMoreIndicator, Context context, IEnumerable<GridRow> dataSource, bool enableVerticalScroll, int actionBarHeight = 0)
        {
            this.viewModel = viewModel;
            SetShowMoreIndicator = setShowMoreIndicator;
            this.context = context;
            this.enableVerticalScroll = enableVerticalScroll;
            this.actionBarHeight = actionBarHeight;
            this.dataSource = dataSource.ToList();
        }

        public ISetShowMoreIndicator SetShowMoreIndicator { get; }

        public int ScrollXPosition => scrollXPosition;

        public int ScrollYPosition => scrollYPosition;

        public override RecyclerView.LayoutParams GenerateDefaultLayoutParams()
        {
            return new RecyclerView.LayoutParams(RecyclerView.LayoutParams.WrapContent, RecyclerView.LayoutParams.WrapContent);
        }

        /// <summary>
        /// Must be called with the available pixel width before OnMeasure, which reads
        /// breakRowMaxHeights. Column widths are computed for the width left after the checkbox
        /// column. The indicator is only updated when the content is at least as wide as the
        /// display: it receives true when the widths match exactly and false when the content is
        /// wider.
        /// </summary>
        public void SetGridMeasureSpecs(int gridWidth)
        {
            var selectColumnWidth = viewModel.IsSelectable ? SELECTABLE_COLUMN_WIDTH : 0;
            this.columnMaxWidths = this.ColumnWidths(gridWidth - selectColumnWidth);
            // Row heights must follow column widths because Break columns wrap their text at the
            // final column width.
            this.breakRowMaxHeights = this.RowHeights();

            this.summarizedHeight = this.breakRowMaxHeights.Sum(rh => rh?.Height ?? 0) + (MIN_ROW_HEIGHT * FlowApplication.DeviceScaleFactor);

            this.summarizedGridWidth = (int) this.columnMaxWidths.Sum() + selectColumnWidth;

            if (enableVerticalScroll)
            {
                // With vertical scrolling the viewport is the screen height less the scaled bottom
                // toolbar; without it the display height equals the content height, so every row
                // falls inside the vertical window.
                this.gridDisplayHeight = (int)(context.Resources.DisplayMetrics.HeightPixels - (this.BOTTOM_TOOLBAR_HEIGHT*FlowApplication.DeviceScaleFactor));
            }
            else
            {
                this.gridDisplayHeight = (int)this.summarizedHeight;
            }
            this.gridDisplayWidth = gridWidth;

            if (this.summarizedGridWidth >= this.gridDisplayWidth)
            {
                this.SetShowMoreIndicator.SetMoreContentIndicator(this.summarizedGridWidth == this.gridDisplayWidth);
            }
        }

        public override void OnLayoutChildren(RecyclerView.Recycler recycler, RecyclerView.State state)
        {
            // With no items, every attached view is scrapped and nothing is laid out.
            if (this.ItemCount == 0)
            {
                this.DetachAndScrapAttachedViews(recycler);
                return;
            }

            // All attached views are scrapped first, so a full layout rebuilds the visible window
            // from scratch at the current scroll offsets.
            this.DetachAndScrapAttachedViews(recycler);

            this.FindVisibleHorizontalIndexes();

            this.FindVisibleVerticalIndexes();

            // Rows are added one at a time across the visible column range; the row range starts
            // at -1, the header, when it lies near the top.
            this.AddViewsVertical(this.yFirstVisibleIndex, this.yLastVisibileIndex, recycler);
        }

        /// <summary>
        /// Walks the cumulative right edges of the columns, starting with the checkbox column as
        /// index -1 when present. The first index ends as the last column whose right edge is at or
        /// left of scrollXPosition. The last index ends as the last column whose right edge is
        /// within the viewport. Example, not selectable, four columns of 100, scroll 150, display
        /// 200: edges 100, 200, 300, 400 give first 0 and last 2, widened to 0 and min(4, 4) = 4,
        /// so columns 0 to 3 are laid out.
        /// </summary>
        private void FindVisibleHorizontalIndexes()
        {
            // The previous window is saved before recalculation; PerformXRecycling compares it
            // with the new window to find the columns that left or entered.
            this.xFirstVisiblePriorScroll = this.xFirstVisibleIndex;
            this.xLastVisiblePriorScroll = this.xLastVisibileIndex;
            float colWidthCum = 0;

            int startColIndex = 0;
            if (viewModel.IsSelectable)
            {
                startColIndex = -1;
            }

            for (int i = startColIndex; i < viewModel.ColumnCount; i++)
            {
                if (i == -1)
                {
                    // An assignment, not an addition: the checkbox column comes first, so the
                    // running edge starts at its width.
                    colWidthCum = this.SELECTABLE_COLUMN_WIDTH;

                }
                else
                {
                    colWidthCum += this.columnMaxWidths[i];
                }

                if (this.scrollXPosition >= colWidthCum)
                {
                    this.xFirstVisibleIndex = i;
                }

                if (colWidthCum <= this.scrollXPosition + this.gridDisplayWidth)
                {
                    this.xLastVisibileIndex = i;
                }
            }

            // Adding 2 lets the partly visible column after the last fully fitting one be drawn
            // and turns the index into an exclusive loop bound, capped at ColumnCount. Subtracting
            // 1 from the first index adds a column of margin on the left, never below
            // startColIndex.
            this.xLastVisibileIndex = Math.Min(this.xLastVisibileIndex + 2, viewModel.ColumnCount);
            this.xFirstVisibleIndex = Math.Max(this.xFirstVisibleIndex - 1, startColIndex);
        }

        /// <summary>
        /// Performs the same walk as the horizontal one but over row bottoms, with row -1 as the
        /// header of scaled MIN_ROW_HEIGHT. The last index is capped at the row count as an
        /// exclusive bound, and the first index is floored at -1 so the header stays reachable.
        /// </summary>
        private void FindVisibleVerticalIndexes()
        {
            this.yFirstVisiblePriorScroll = this.yFirstVisibleIndex;
            this.yLastVisiblePriorScroll = this.yLastVisibileIndex;

            float rowHeightCum = 0;
            for (int i = -1; i < this.dataSource.Count; i++)
            {
                if (i == -1)
                {
                    rowHeightCum += this.MIN_ROW_HEIGHT * FlowApplication.DeviceScaleFactor;
                }
                else
                {
                    rowHeightCum += this.breakRowMaxHeights[i].Height;
                }

                if (this.scrollYPosition >= rowHeightCum)
                {
                    this.yFirstVisibleIndex = i;
                }

                if (rowHeightCum <= this.scrollYPosition + this.gridDisplayHeight)
                {
                    this.yLastVisibileIndex = i;
                }

            }

            this.yLastVisibileIndex = Math.Min(this.yLastVisibileIndex + 2, this.dataSource.Count);
            this.yFirstVisibleIndex = Math.Max(this.yFirstVisibleIndex - 1, -1);
        }

        /// <summary>
        /// For up to 15 rows the measured height is the header plus all row heights, rounded; with
        /// more rows -1 is passed as the height instead. Both values come from SetGridMeasureSpecs.
        /// Example: three rows of 60 px at scale 2 give 180 + 60 = 240.
        /// </summary>
        public override void OnMeasure(RecyclerView.Recycler recycler, RecyclerView.State state, int widthSpec, int heightSpec)
        {
            if (this.dataSource.Count <= 15)
            {
                var height = (int)(Math.Round(breakRowMaxHeights.Sum(rhalc => rhalc?.Height ?? 0)) + (this.MIN_ROW_HEIGHT * FlowApplication.DeviceScaleFactor));
                this.SetMeasuredDimension(this.summarizedGridWidth, height);
            }
            else
            {
                this.SetMeasuredDimension(this.summarizedGridWidth, -1);
            }
        }

        /// <summary>
        /// Horizontal scrolling is always on; vertical scrolling follows the constructor flag that
        /// also chose the screen-based display height.
        /// </summary>
        public override bool CanScrollHorizontally()
        {
            return true;
        }

        public override bool CanScrollVertically()
        {
            return this.enableVerticalScroll;
        }

        /// <summary>
        /// For positive dx the new offset is capped at summarizedGridWidth - gridDisplayWidth; for
        /// negative dx it is floored at 0. The return value is the distance actually moved, which
        /// RecyclerView uses to tell how much of the scroll was consumed. Example: offset 300,
        /// limit 350, dx 80 gives scrollTo 350 and returns 50.
        /// </summary>
        public override int ScrollHorizontallyBy(int dx, RecyclerView.Recycler recycler, RecyclerView.State state)
        {
            int scrollTo;

            if (dx > 0)
            {
                scrollTo = Math.Min(this.scrollXPosition + dx, this.summarizedGridWidth - this.gridDisplayWidth);
            }
            else
            {
                scrollTo = Math.Max(this.scrollXPosition + dx, 0);
            }

            var scrollDelta = scrollTo - this.scrollXPosition;

            this.scrollXPosition = scrollTo;

            // The window is recomputed before recycling, so the PriorScroll fields hold the old
            // window and the x fields hold the new one.
            this.FindVisibleHorizontalIndexes();

            // Attached children are shifted by the distance moved before new cells are added; new
            // cells are positioned directly from scrollXPosition, so they line up with the shifted
            // ones.
            this.OffsetChildrenHorizontal(-scrollDelta);

            this.PerformXRecycling(-scrollDelta, recycler);

            // True once the offset has reached the right limit, otherwise false.
            var hasMoreContent = scrollXPosition >= (summarizedGridWidth - gridDisplayWidth);
            SetShowMoreIndicator.SetMoreContentIndicator(hasMoreContent);

            // Listeners receive the new absolute offsets and, as ActualScrollXPosition, the
            // clamped delta rather than the requested dx.
            ScrolledHorizontal?.Invoke(this, new HorizontalScrollEventArgs{ScrollXPosition =  scrollXPosition, ScrollYPosition = scrollYPosition, ActualScrollXPosition = scrollDelta});

            return scrollDelta;
        }

        /// <summary>
        /// delta is the negated scroll distance, so a negative value means the content moved left.
        /// In that case, columns from the old first up to the new first are removed, and those from
        /// the old last up to the new last are added. Otherwise the mirrored ranges are used. The
        /// ranges are half-open, so when the window did not move nothing is added or removed.
        /// </summary>
        private void PerformXRecycling(int delta, RecyclerView.Recycler recycler)
        {
            if (delta < 0)
            {
                this.RecycleHorizontal(this.xFirstVisiblePriorScroll, this.xFirstVisibleIndex, recycler);
                this.AddViewsHorizontal(this.xLastVisiblePriorScroll, this.xLastVisibileIndex, recycler);
            }
            else
            {
                this.RecycleHorizontal(this.xLastVisibileIndex, this.xLastVisiblePriorScroll, recycler);
                this.AddViewsHorizontal(this.xFirstVisibleIndex, this.xFirstVisiblePriorScroll, recycler);
            }
        }

        /// <summary>
        /// Adds cells for columns fromIndex up to toIndex, exclusive, in every row of the current
        /// vertical window. Column -1 is the checkbox column at x = -scrollXPosition with width
        /// SELECTABLE_COLUMN_WIDTH; row -1 is the header. This path sets text line counts only and
        /// does not touch checkbox images.
        /// </summary>
        private void AddViewsHorizontal(int fromIndex, int toIndex, RecyclerView.Recycler recycler)
        {
            for (int i = fromIndex; i < toIndex; i++)
            {
                var currentColLeft = -scrollXPosition;
                var currentColRight = currentColLeft + SELECTABLE_COLUMN_WIDTH;
                var column0Offset = viewModel.IsSelectable ? SELECTABLE_COLUMN_WIDTH : 0;
                if (i != -1)
                {
                    // Example: widths 100, 150 and 200, selectable at 42 px, scroll 120: column 2
                    // starts at 250 - 120 + 42 = 172 and ends at 372.
                    currentColLeft = (int)columnMaxWidths.Take(i).Sum() - scrollXPosition + column0Offset;
                    currentColRight = currentColLeft + (int)this.columnMaxWidths[i];

                }

                for (int j = this.yFirstVisibleIndex; j < this.yLastVisibileIndex; j++)
                {
                    var currentRowTop = -scrollYPosition;
                    var currentRowBottom = currentRowTop + (int)(this.MIN_ROW_HEIGHT * FlowApplication.DeviceScaleFactor);
                    if (j != -1)
                    {
                        // A data row's top is the header's bottom, held in currentRowBottom at
                        // this point, plus the heights of all earlier rows.
                        currentRowTop = currentRowBottom + (int)breakRowMaxHeights.Take(j).Sum(r => r?.Height ?? 0);
                        currentRowBottom = currentRowTop + (int) breakRowMaxHeights[j].Height;
                    }

                    int recyclerPosition = GetRecyclerPositionFromColumnAndRowIndex(i, j);
                    var view = recycler.GetViewForPosition(recyclerPosition);

                    if (view != null)
                    {
                        if (i != -1)
                        {
                            var textView = view as TextView;
                            if (textView != null)
                            {
                                // Header cells and one-line rows are forced to a single line;
                                // wrapped rows get the line count measured for their tallest cell,
                                // so the text fits the row height from RowHeights.
                                if (j == -1)
                                {
                                    textView.SetSingleLine(true);
                                    textView.SetLines(1);
                                }
                                else if (this.breakRowMaxHeights[j].LineCount == 1)
                                {
                                    textView.SetSingleLine(true);
                                    textView.SetLines(1);
                                }
                                else
                                {
                                    textView.SetSingleLine(false);
                                    textView.SetLines(this.breakRowMaxHeights[j].LineCount);
                                }
                            }
                        }

                        this.AddView(view);
                        // LayoutDecorated places the view inside the given rectangle, including
                        // any item decorations.
                        this.LayoutDecorated(view, currentColLeft, currentRowTop, currentColRight, currentRowBottom);
                    }
                }
            }
        }

        /// <summary>
        /// Removes and recycles the attached cells of columns fromIndex up to toIndex, exclusive,
        /// across the current row window; positions with no attached view are skipped.
        /// </summary>
        private void RecycleHorizontal(int fromIndex, int toIndex, RecyclerView.Recycler recycler)
        {
            for (int i = fromIndex; i < toIndex; i++)
            {
                for (int j = this.yFirstVisibleIndex; j < this.yLastVisibileIndex; j++)
                {
                    var recyclerPosition = this.GetRecyclerPositionFromColumnAndRowIndex(i, j);
                    var view = this.FindViewByPosition(recyclerPosition);
                    if (view != null)
                    {
                        this.RemoveView(view);
                        recycler.RecycleView(view);
                    }
                }
            }
        }

        /// <summary>
        /// Flattens a cell into an adapter position column by column: each column occupies Count +
        /// 1 positions, with the header row first. When the grid is selectable, the checkbox column
        /// -1 is shifted to start at position 0. Example with 3 rows, selectable: column 0, row 1
        /// gives 1 * 4 + 1 + 1 = 6, and the checkbox column's header gives 0.
        /// </summary>
        private int GetRecyclerPositionFromColumnAndRowIndex(int col, int row)
        {
            if (viewModel.IsSelectable)
            {
                return ((col + 1) * (this.dataSource.Count + 1)) + row + 1;
            }
            return (col * (this.dataSource.Count + 1)) + row + 1;
        }

        /// <summary>
        /// For positive dy the offset is capped at summarizedHeight - gridDisplayHeight plus the
        /// scaled actionBarManualHeight; for negative dy it is floored at 0. The return value is
        /// the distance actually moved. No event is raised for vertical movement.
        /// </summary>
        public override int ScrollVerticallyBy(int dy, RecyclerView.Recycler recycler, RecyclerView.State state)
        {
            int scrollTo;

            var augmentedHeight = 0;
            if (dy > 0)
            {
                scrollTo = Math.Min(this.scrollYPosition + dy, (int)this.summarizedHeight + augmentedHeight - gridDisplayHeight + (int)(actionBarManualHeight * FlowApplication.DeviceScaleFactor));
            }
            else
            {
                scrollTo = Math.Max(this.scrollYPosition + dy, 0);
            }

            var scrollDelta = (scrollTo - this.scrollYPosition);

            this.scrollYPosition = scrollTo;

            // As on the horizontal path, the window must be recomputed before PerformYRecycling,
            // which reads both the old and the new bounds.
            this.FindVisibleVerticalIndexes();

            this.OffsetChildrenVertical(-scrollDelta);

            this.PerformYRecycling(-scrollDelta, recycler);

            return scrollDelta;
        }

        /// <summary>
        /// A negative delta means the content moved up. Rows from the old first up to the new first
        /// are recycled, and rows from the old last up to the new last are added; otherwise the
        /// mirrored ranges are used.
        /// </summary>
        private void PerformYRecycling(int delta, RecyclerView.Recycler recycler)
        {
            if (delta < 0)
            {
                this.RecycleVertical(this.yFirstVisiblePriorScroll, this.yFirstVisibleIndex, recycler);
                this.AddViewsVertical(this.yLastVisiblePriorScroll, this.yLastVisibileIndex, recycler);
            }
            else
            {
                this.RecycleVertical(this.yLastVisibileIndex, this.yLastVisiblePriorScroll, recycler);
                this.AddViewsVertical(this.yFirstVisibleIndex, this.yFirstVisiblePriorScroll, recycler);
            }
        }

        /// <summary>
        /// Recycles rows fromIndex up to toIndex, exclusive, across the current column window; the
        /// position lookup takes the column first, so the loop variables are passed swapped.
        /// </summary>
        private void RecycleVertical(int fromIndex, int toIndex, RecyclerView.Recycler recycler)
        {
            for (int i = fromIndex; i < toIndex; i++)
            {
                for (int j = this.xFirstVisibleIndex; j < this.xLastVisibileIndex; j++)
                {
                    var recyclerPosition = this.GetRecyclerPositionFromColumnAndRowIndex(j, i);
                    var view = this.FindViewByPosition(recyclerPosition);
                    if (view != null)
                    {
                        this.RemoveView(view);
                        recycler.RecycleView(view);
                    }
                }
            }
        }

        /// <summary>
        /// Adds cells for rows fromIndex up to toIndex, exclusive, across the current column
        /// window, using the same rectangle arithmetic as AddViewsHorizontal. Besides setting text
        /// line counts, it fills checkbox image cells in data columns from the view model's rows.
        /// </summary>
        private void AddViewsVertical(int fromIndex, int toIndex, RecyclerView.Recycler recycler)
        {
            for (int i = fromIndex; i < toIndex; i++)
            {
                var currentRowTop = -scrollYPosition;
                var currentRowBottom = currentRowTop + (int)(this.MIN_ROW_HEIGHT * FlowApplication.DeviceScaleFactor);
                if (i != -1)
                {
                    currentRowTop = currentRowBottom + (int)breakRowMaxHeights.Take(i).Sum(r => r.Height);
                    currentRowBottom = currentRowTop + (int) breakRowMaxHeights[i].Height;
                }


                for (int j = this.xFirstVisibleIndex; j < this.xLastVisibileIndex; j++)
                {
                    var currentColLeft = -scrollXPosition;
                    var currentColRight = currentColLeft + SELECTABLE_COLUMN_WIDTH;
                    var column0Offset = viewModel.IsSelectable ? SELECTABLE_COLUMN_WIDTH : 0;
                    if (j != -1)
                    {
                        currentColLeft = (int) columnMaxWidths.Take(j).Sum() - scrollXPosition + column0Offset;
                        currentColRight = currentColLeft + (int) this.columnMaxWidths[j];

                    }

                    int recyclerPosition = GetRecyclerPositionFromColumnAndRowIndex(j, i);

                    var view = recycler.GetViewForPosition(recyclerPosition);

                    if (view != null)
                    {
                        if (j != -1)
                        {
                            var textView = view as TextView;
                            if (textView != null)
                            {
                                if (i == -1)
                                {
                                    textView.SetSingleLine(true);
                                    textView.SetLines(1);
                                }
                                else if (this.breakRowMaxHeights[i].LineCount == 1)
                                {
                                    textView.SetSingleLine(true);
                                    textView.SetLines(1);
                                }
                                else
                                {
                                    textView.SetSingleLine(false);
                                    textView.SetLines(this.breakRowMaxHeights[i].LineCount);
                                }

                            }

                            var imageView = view as ImageView;
                            if (imageView != null)
                            {
                                // Checkbox cells read their state from viewModel.Rows by row
                                // index, while text and sizes come from dataSource; a cell counts
                                // as checked only when its DisplayText is exactly "True".
                                var rowData = viewModel.Rows.ToList()[i];
                                var cellData = rowData.Cells[j];

                                var isSelectedData = cellData.DisplayText == "True";

                                var suffix = isSelectedData ? "_check_selected" : "_check";

                                // Example: prefix "g" and unchecked row 7 give "gr007_check"; D3
                                // pads the row index to three digits.
                                imageView.ContentDescription =
                                    viewModel.ControlIndexPrefix + "r" + i.ToString("D3") + suffix;
                                imageView.SetImageResource(isSelectedData ? Resource.Drawable.selected : Resource.Drawable.unselected);
                                imageView.Enabled = false;
                            }                        
                        }

                        this.AddView(view);
                        this.LayoutDecorated(view, currentColLeft, currentRowTop, currentColRight, currentRowBottom);
                    }
                }
            }
        }

        /// <summary>
        /// Measures each data column from its header and at most the first 15 rows, then stretches
        /// all columns by one factor so they fill gridWidth when they would otherwise be narrower.
        /// Default-mode columns take the widest single-line cell text, never narrower than the
        /// header width plus 10 px; other modes take the scaled size-class width plus 25. Text
        /// measurement is limited to 75% of gridWidth. With no rows the inner loop never runs, and
        /// every width stays 0.
        /// </summary>
        private float[] ColumnWidths(int gridWidth)
        {
            var rowHeight = (int)(this.MIN_ROW_HEIGHT * FlowApplication.DeviceScaleFactor);
            var gridDisplayWidthMax = (int)(0.75f * gridWidth);
            var headerFontSize = 14;

            var columnWidths = new float[viewModel.ColumnCount];
            for (int column = 0; column < viewModel.ColumnCount; column++)
            {
                var columnHeader = viewModel.GetColumnheader(column);
                var columnHeaderWidth = TextMeasurementHelpers.MeasureSingleLineTextView(columnHeader, headerFontSize, rowHeight, gridDisplayWidthMax, context) + 10;

                var itemsCount = Math.Min(this.dataSource.Count, 15);

                for (int row = 0; row < itemsCount; row++)
                {
                    var cellText = this.dataSource[row][column].DisplayText;

                    var sizeAndSizeMode = viewModel.GetColumnSizeAndColumnSizeMode(column);

                    if (sizeAndSizeMode.SizeMode == GridViewModel.GridColumnSizeMode.Default)
                    {
                        var singleLineWidth =
                            TextMeasurementHelpers.MeasureSingleLineTextView(cellText, headerFontSize, rowHeight, gridDisplayWidthMax,
                                context);

                        if (singleLineWidth < columnHeaderWidth)
                        {
                            singleLineWidth = columnHeaderWidth;
                        }

                        if (columnWidths[column] < singleLineWidth)
                        {
                            columnWidths[column] = singleLineWidth;
                        }
                    }
                    else
                    {
                        // Example: Medium at scale 2 gives 120 * 2 + 25 = 265; the value is the
                        // same for every row of the column.
                        var sizeClassColomnWidth = (int)((GetColumnWidthForSizeClass(sizeAndSizeMode.Size) * FlowApplication.DeviceScaleFactor)+25);

                        if (columnWidths[column] < sizeClassColomnWidth)
                        {
                            columnWidths[column] = sizeClassColomnWidth;
                        }
                    }
                }

            }

            // Example: gridWidth 600 with measured widths 100 and 200 gives factor 2, so the
            // columns become 200 and 400; with widths totalling 800 the factor is 1 and the grid
            // scrolls horizontally.
            this.extraSpaceFactor = this.CalculateExtraSpaceFactor(gridWidth, columnWidths);

            for (int i = 0; i < columnWidths.Length; i++)
			{
                columnWidths[i] *= this.extraSpaceFactor;
			}

            return columnWidths;
        }

        /// <summary>
        /// Gives each data row the tallest of its cells, starting from a one-line cell of scaled
        /// MIN_ROW_HEIGHT. Only Break-mode columns are measured, at their final width from
        /// columnMaxWidths, so ColumnWidths must have run first. A later column replaces the stored
        /// entry only when strictly taller, so on ties the line count of the earliest such column
        /// is kept. With no columns, every entry stays null.
        /// </summary>
        private RowHeightAndLineCount[] RowHeights()
        {
            var breakRowHeights = new RowHeightAndLineCount[this.dataSource.Count];
            for (int column = 0; column < viewModel.ColumnCount; column++)
            {
                for (int row = 0; row < this.dataSource.Count; row++)
                {
                    var cellText = this.dataSource[row][column].DisplayText;

                    var sizeAndSizeMode = viewModel.GetColumnSizeAndColumnSizeMode(column);

                    RowHeightAndLineCount measuredRowHeight =
                        new RowHeightAndLineCount(MIN_ROW_HEIGHT * FlowApplication.DeviceScaleFactor, 1);

                    if (sizeAndSizeMode.SizeMode != GridViewModel.GridColumnSizeMode.Default)
                    {
                        if (sizeAndSizeMode.SizeMode == GridViewModel.GridColumnSizeMode.Break)
                        {
                            measuredRowHeight = this.MeasureRowHeightAndReturn(column, row, cellText, (int)this.columnMaxWidths[column]);
                        }
                    }

                    if (breakRowHeights[row] == null || breakRowHeights[row].Height < measuredRowHeight.Height)
                    {
                        breakRowHeights[row] = measuredRowHeight;
                    }
                }
            }

            return breakRowHeights;
        }

        private RowHeightAndLineCount MeasureRowHeightAndReturn(int column, int row, string cellText, int sizeClassColomnWidth)
        {
            // Take up to 75% of display height for 1 cell
            float maximumRowHeight = 0.75f * context.Resources.DisplayMetrics.HeightPixels;

            // This is needed to match the paddings in the row layout
            int sizeDelta = (int)(8 * FlowApplication.DeviceScaleFactor);

            // Measure the cellvalue here
            var measuredHeightAndTextLines = TextMeasurementHelpers.MeasureCellHeightAndLines(row, column, 
                cellText, 14, sizeClassColomnWidth - sizeDelta, (int)maximumRowHeight, context);

            // The padding taken off the width is added back to the height before the cap below.
            // Example at scale 2: 80 px of text becomes 96 px.
            var measuredHeight = measuredHeightAndTextLines.Height + sizeDelta;

            // Take the smallest of measured height or 75% of the screen
            var realRowHeight = Math.Min(measuredHeight, 0.75f * context.Resources.DisplayMetrics.HeightPixels);

            // The measured line count is kept even when the height has been capped.
            return new RowHeightAndLineCount(realRowHeight, measuredHeightAndTextLines.LineCount);
        }

        /// <summary>
        /// Returns 1 when the columns already exceed the width, so they are never shrunk. Returns
        /// width itself when they total 0, which still leaves zero widths after scaling. Otherwise
        /// returns the ratio that makes their sum equal width.
        /// </summary>
        private float CalculateExtraSpaceFactor(float width, float[] columnWIdths)
        {
            var totalPreScalcedWidth = columnWIdths.ToList().Sum();

            if (width < totalPreScalcedWidth)
            {
                return 1;
            }

            if (totalPreScalcedWidth == 0)
            {
                return width;
            }

            var factor = width / totalPreScalcedWidth;

            return factor;
        }

        /// <summary>
        /// Any size class other than Small and Medium falls through to the large width.
        /// </summary>
        private int GetColumnWidthForSizeClass(GridViewModel.GridColumnSize sizeClass)
        {
            switch (sizeClass)
            {
                case GridViewModel.GridColumnSize.Small:
                    return SMALL_COLUMN_SIZE;
                case GridViewModel.GridColumnSize.Medium:
                    return MEDIUM_COLUMN_SIZE;
                default:
                    return LARGE_COLUMN_SIZE;
            }
        }

        /// <summary>
        /// Visible window bounds: the first index is inclusive and may be -1 for the checkbox
        /// column or header row, and the last index is an exclusive loop bound.
        /// </summary>
        private int xFirstVisibleIndex;
        private int yFirstVisibleIndex;
        private int xLastVisibileIndex;
        private int yLastVisibileIndex;

        /// <summary>
        /// Window from before the latest recalculation, read only by the recycling methods.
        /// </summary>
        private int xFirstVisiblePriorScroll;
        private int yFirstVisiblePriorScroll;
        private int xLastVisiblePriorScroll;
        private int yLastVisiblePriorScroll;

        /// <summary>
        /// Pairs a row's pixel height with the number of text lines its cells are set to show; both
        /// are fixed at construction.
        /// </summary>
        class RowHeightAndLineCount
        {
            public RowHeightAndLineCount(float height, int lineCount)
            {
                Height = height;
                LineCount = lineCount;
            }

            public float Height { get; private set; }
            public int LineCount { get; private set; }
        }
    }

    /// <summary>
    /// Carries the absolute scroll offsets and the clamped horizontal delta of one
    /// ScrollHorizontallyBy call.
    /// </summary>
    public class HorizontalScrollEventArgs : EventArgs
    {
        public int ScrollXPosition { get; set; }
        public int ActualScrollXPosition { get; set; }
        public int ScrollYPosition { get; internal set; }
    }
}
