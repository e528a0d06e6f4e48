/*
 * Renders a TablePresentationViewModel as a TableLayout made of a prompt label, column header
 * rows, data rows with separators, and a "..." row that loads more records.
 * TablePresentationViewBuilder makes the rows. In landscape, each header or record is one row
 * holding every column. In portrait, GenerateRowSchema splits the columns into several physical
 * rows, whose int arrays give the weights. TablePresentationView finds its label and table when
 * attached, hands the view model to the builder and fills the table. A header tap changes the
 * sorting and raises UpdateTable, and a rotation rebuilds the whole table for the new orientation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using static ElbeRix.Flow.Common.Step.Controls.TablePresentation;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    class TablePresentationViewBuilder
    {
        private readonly Context context;
        /// <summary>
        /// Raised after a header tap changes the sorting, so the owning view can rebuild the table.
        /// </summary>
        public EventHandler UpdateTable;
        /// <summary>
        /// A column's Size is used as an index into this array to get its layout weight. Sizes 0, 1
        /// and 2 give weights 2, 3 and 6, and any other Size throws.
        /// </summary>
        private readonly int[] sizes = {2, 3, 6};

        public TablePresentationViewBuilder(Context context)
        {
            this.context = context;
        }

        public TablePresentationViewModel ViewModel { get; set; }

        public IEnumerable<TableRow> EnumerateHeaderRows(global::Android.Content.Res.Orientation orientation)
        {
            if (orientation == global::Android.Content.Res.Orientation.Landscape)
            {
                // Landscape puts every column in one header row. That row is marked both first and
                // last, so it gets the outer padding at the top and the bottom.
                yield return CreateColumnHeaderRow(ViewModel.Columns.Select(c => sizes[c.Size]).ToArray(), ViewModel.Columns, true, true);
            }
            else
            {
                // Each schema row is an array of weights, and its length says how many of the next
                // columns it takes. For example, the schema [[3,3],[6]] takes columns 0 and 1 and
                // then column 2.
                var rowSchema = TablePresentationViewModel.GenerateRowSchema(ViewModel.Columns).ToList();
                var count = 0;
                foreach (var schemaRow in rowSchema)
                {
                    var columns = ViewModel.Columns.Skip(count).Take(schemaRow.Length);
                    count += schemaRow.Length;
                    // First and last are found by comparing with the first and last arrays of the
                    // same list, so a single schema row counts as both.
                    yield return CreateColumnHeaderRow(schemaRow, columns, rowSchema.First().Equals(schemaRow), rowSchema.Last().Equals(schemaRow));
                }
            }

        }

        /// <summary>
        /// Yields the physical rows of one record, followed by one separator row. The rows are
        /// split the same way as the headers, so each cell lines up under its title.
        /// </summary>
        public IEnumerable<TableRow> EnumerateDataRows(int rowIndex, TablePresentationRow row, global::Android.Content.Res.Orientation orientation)
        {
            if (orientation == global::Android.Content.Res.Orientation.Landscape)
            {
                yield return CreateDataRow(rowIndex, ViewModel.Columns.Select(c => sizes[c.Size]).ToArray(), row.Cells, true, true);
                yield return CreateSeperator();
            }
            else
            {
                var rowSchema = TablePresentationViewModel.GenerateRowSchema(ViewModel.Columns).ToList();
                var count = 0;
                foreach (var schemaRow in rowSchema)
                {
                    // Cells are taken with the same counts and in the same order as the columns,
                    // so a row's cells must follow column order.
                    var cells = row.Cells.Skip(count).Take(schemaRow.Length);
                    count += schemaRow.Length;
                    yield return CreateDataRow(rowIndex, schemaRow, cells.ToList(), rowSchema.First().Equals(schemaRow), rowSchema.Last().Equals(schemaRow));
                }
                yield return CreateSeperator();
            }
        }

        private TableRow CreateSeperator()
        
        {
            var seperatorRow = new TableRow(context);
            seperatorRow.SetBackgroundColor(Color.ParseColor("#AAAAAA"));
            // The one-pixel top padding over the background colour gives this otherwise empty row
            // its height as a thin line.
            seperatorRow.SetPadding(0, 1, 0, 0);
            return seperatorRow;
        }

        private TableRow CreateDataRow(int rowIndex, int[] weights, IList<TablePresentationCell> cells, bool first, bool last)
        {
            var dataRow = new TableRow(context);
           
            // Only even record indexes get the EvenRow colour. All physical rows of one record
            // share it, because they get the same rowIndex.
            if (rowIndex%2 == 0)
            {
                dataRow.SetBackgroundColor(context.Resources.GetColor(Resource.Color.EvenRow));
            }

            var counter = 0;
            foreach (var cell in cells)
            {
                var valueData = cell.Value;
                var textView = new TextView(context);
                // Extra padding on the first and last physical row of a record separates one
                // record from the next.
                textView.SetPadding(3, first ? 6 : 3, 3, last ? 6 : 3);
                textView.Text = valueData;
                textView.Ellipsize = TextUtils.TruncateAt.End;
                textView.HorizontalScrollBarEnabled = true;
                textView.SetMaxLines(1);
                // A cell whose style StyleHelper supports is wrapped in a caption layout, and the
                // weight then goes to that wrapper.
                var controlView = StyleHelper.IsSupportedStyle(cell.Style) ? WrapWithStyle(cell.Style, textView) : textView;

                dataRow.AddView(controlView);
                    
                // TableRow gives the child its layout parameters in AddView, so the weight is set
                // after that call. Width 0 lets the weight alone share out the row width.
                var viewLayoutParams = (TableRow.LayoutParams)controlView.LayoutParameters;
                viewLayoutParams.Width = 0;
                viewLayoutParams.Height = LinearLayout.LayoutParams.WrapContent;
                viewLayoutParams.Weight = weights[counter++];
                controlView.LayoutParameters = viewLayoutParams;
                // A tap opens the full text in a dialog only when the single visible line has been
                // cut off.
                textView.Click+= (sender, args) =>
                {
                    if (HasEllipsis(textView))
                    {
                        ShowDialog(valueData);
                    }
                };
            }
            return dataRow;
        }

        /// <summary>
        /// Shows the text in an untitled dialog. Tapping the text or anywhere outside it closes the
        /// dialog.
        /// </summary>
        private void ShowDialog(string text)
        {
            var dialog = new Dialog(context);
            dialog.RequestWindowFeature((int) WindowFeatures.NoTitle);
            var textView = new TextView(context);
            textView.SetPadding(6, 6, 6, 6);
            textView.Text = text;
            dialog.AddContentView(textView, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
            dialog.SetCanceledOnTouchOutside(true);
            textView.Click += (s,a) => dialog.Cancel();
            dialog.Show();
        }

        /// <summary>
        /// Checks the last laid-out line for ellipsized characters. With one max line, that is the
        /// only line. Throws if the view has not been laid out yet.
        /// </summary>
        private bool HasEllipsis(TextView textView)
        {
            var layout = textView.Layout;
            if (layout == null)
            {
                throw new InvalidOperationException("Text view must have an layout in order to check ellipsis.");
            }
            if (layout.LineCount == 0)
            {
                return false;
            }
            return layout.GetEllipsisCount(layout.LineCount - 1) > 0;
        }

        private View WrapWithStyle(string style, TextView textView)
        {
            var layout = new LinearLayout(context);
            layout.Orientation = global::Android.Widget.Orientation.Horizontal;
            var caption = new TextView(context);
            caption.SetPadding(3, 0, 0, 0);
            // The caption fills the row height at its natural width, to the left of the text.
            // StyleCell then applies the style to the layout and the caption.
            caption.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent); ;
            layout.AddView(caption);
            layout.AddView(textView);
            StyleHelper.StyleCell(style, layout, caption);
            return layout;
        }

        private TableRow CreateColumnHeaderRow(int[] weights, IEnumerable<TablePresentationColumn> presentationColumns, bool first, bool last)
        {
            var headerRow = new TableRow(context);
            headerRow.SetBackgroundColor(Color.ParseColor("#E0E0E0"));
            headerRow.SetPadding(3, first ? 3 : 0, 3, last ? 3 : 0);

            var counter = 0;
            foreach (var column in presentationColumns)
            {
                var linearLayout = new LinearLayout(context);
                linearLayout.SetGravity(GravityFlags.Left);

                // Captured by the click handler, so each header sorts by its own column.
                var col = column;
                var header = new TextView(context);
                header.Click += (sender, args) =>
                {
                    ViewModel.StepSorting(col);
                    // The sorting is changed first, and then UpdateTable lets the view rebuild the
                    // rows in the new order.
                    if (UpdateTable != null) UpdateTable(this, new EventArgs());
                };
                header.TextSize = 16;
                header.Text = column.Title;
                header.Ellipsize = TextUtils.TruncateAt.End;
                header.HorizontalScrollBarEnabled = true;
                header.SetMaxLines(1);
                linearLayout.AddView(header);
                if (column.Equals(ViewModel.SortingColumnOrNull))
                {
                    var sortingIndicator = new TextView(context);
                    sortingIndicator.SetPadding(3, 0, 0, 0);
                    sortingIndicator.TextSize = 16;
                    // Descending shows ▲ and any other direction shows ▼. SortDirection is
                    // compared with ListSortDirection cast to int.
                    sortingIndicator.Text = ViewModel.SortDirection == (int)ListSortDirection.Descending ? "▲" : "▼";

                    linearLayout.AddView(sortingIndicator);
                    sortingIndicator.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent);
                }


                headerRow.AddView(linearLayout);

                var viewLayoutParams = (TableRow.LayoutParams)linearLayout.LayoutParameters;
                viewLayoutParams.Width = 0;
                viewLayoutParams.Height = TableRow.LayoutParams.WrapContent;
                viewLayoutParams.Weight = weights[counter++];
                linearLayout.LayoutParameters = viewLayoutParams;


                // The header takes its natural width, which leaves room in the cell for the sort
                // indicator beside it.
                header.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.MatchParent);
            }
            return headerRow;
        }
    }

    class TablePresentationView : LinearLayout, IExecutionControl
    {
        /// <summary>
        /// One builder per view, reused for every rebuild.
        /// </summary>
        private readonly TablePresentationViewBuilder builder;
        private TextView labelView;
        private TableLayout table;
        private TablePresentationViewModel viewModel;

        public TablePresentationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = global::Android.Widget.Orientation.Vertical;
            builder = new TablePresentationViewBuilder(context);
        }

        public TablePresentationViewModel ViewModel
        {
            get { return viewModel; }
            set
            {
                // Only stores the view model and shows or hides the view. The table is built when
                // the view is attached.
                viewModel = value;
                Visibility = viewModel != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        protected override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Builds again when the screen turns, since the landscape and portrait layouts differ.
            // This is skipped while there is no view model or the table is not found yet.
            if (viewModel == null || table == null || builder.ViewModel == null) return;
            PopulateTable(newConfig.Orientation);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // The label and the table are found by id among this view's children, so they must
            // come from its inflated layout.
            labelView = FindViewById<TextView>(Resource.Id.Prompt);
            table = FindViewById<TableLayout>(Resource.Id.DataTable);

            if (viewModel != null)
            {
                builder.ViewModel = viewModel;
                // A rebuild after a sort uses the orientation held in the current resource
                // configuration.
                builder.UpdateTable += (obj, args) => PopulateTable(Resources.Configuration.Orientation);
                labelView.Text = viewModel.Prompt.ToUpper();
                labelView.SetTextColor(Resources.GetColor(Resource.Color.Primary));
                
                PopulateTable(Resources.Configuration.Orientation);
            }
        }

        private void PopulateTable(global::Android.Content.Res.Orientation orientation)
        {
            // The sorted list is fetched once and captured by the "..." handler, so later pages
            // come from the same order.
            var sortedRows = viewModel.SortedRows();
            // Every row, headers included, is cleared, because the row layout depends on the
            // orientation.
            table.RemoveAllViews();
            foreach (var row in builder.EnumerateHeaderRows(orientation))
            {
                table.AddView(row);
            }
            AddRows(0, viewModel.VisibleRows, sortedRows, orientation);

            if (viewModel.HasMoreRows)
            {
                // Tracks how many records are already shown, so each "..." tap appends only the
                // new ones. For example, with 20 records visible and ShowMoreRows raising the
                // count to 40, records 20 to 39 are added.
                var oldVisibleRows = viewModel.VisibleRows;
                var tableRow = new TableRow(Context);
                tableRow.SetGravity(GravityFlags.Center);
                var textView = new TextView(Context);
                textView.Text = "...";
                textView.SetTextSize(ComplexUnitType.Dip, 24);
                textView.SetPadding(10, 10, 10, 10);
                textView.Click += (sender, args) =>
                {
                    viewModel.ShowMoreRows();
                    // The "..." row is removed before appending, so it stays last. It is put back
                    // only while more rows remain.
                    table.RemoveView(tableRow);
                    AddRows(oldVisibleRows, viewModel.VisibleRows, sortedRows, orientation);
                    oldVisibleRows = viewModel.VisibleRows;
                    if (viewModel.HasMoreRows) table.AddView(tableRow);
                };
                tableRow.AddView(textView);
                table.AddView(tableRow);
            }
        }

        /// <summary>
        /// Adds the records from startIndex up to, but not including, stopIndex. Each record
        /// becomes one or more table rows plus a separator. stopIndex must not exceed data.Count.
        /// </summary>
        private void AddRows(int startIndex, int stopIndex, IList<TablePresentationRow> data, global::Android.Content.Res.Orientation orientation)
        {
            for (var i = startIndex; i < stopIndex; i++)
            {
                foreach (var row in builder.EnumerateDataRows(i, data[i], orientation))
                {
                    table.AddView(row);
                }
            }
        }
    }
}
