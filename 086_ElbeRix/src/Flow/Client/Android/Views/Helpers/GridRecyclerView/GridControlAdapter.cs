/*
 * Lays out a grid of rows and columns in a RecyclerView as one flat, column-major list of cells.
 * Each column takes DataSource.Count + 1 consecutive positions: a header cell first, then one cell
 * per row. A selectable grid adds a leading checkbox column. Positions are converted to row/column
 * pairs and back by GetIndexFromPosition and GetRecyclerPositionFromColumnAndRowIndex.
 * GetItemViewType returns a layout resource id, which OnCreateViewHolder both inflates and uses to
 * choose the holder class.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ElbeRix.Flow.Client.Android.ExecutionManager.Activities;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.Controls.GridView;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView
{
    public class GridControlAdapter : RecyclerView.Adapter
    {
        private readonly IMvxAndroidBindingContext bindingContext;
        
        public GridViewModel ViewModel;
        public List<GridRow> DataSource { get; }
        public Context Context { get; }

        private readonly MainExecutionActivity mainExecutionActivity;

        private GridViewModel.GridLayout layout;

        public GridControlAdapter(IMvxAndroidBindingContext bindingContext, GridViewModel viewModel, IEnumerable<GridRow> dataSource)
        {
            this.bindingContext = bindingContext;
            this.ViewModel = viewModel;
            // Copies the rows into a list, so later changes to the passed sequence do not reach
            // the adapter; every row index below points into this snapshot.
            this.DataSource = dataSource.ToList();
            var currentActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            // The activity is stored, the layout set to List and stable ids turned off only when
            // the top activity is a MainExecutionActivity; otherwise the layout keeps its enum
            // default.
            if (currentActivity is MainExecutionActivity activity)
            {
                this.mainExecutionActivity = activity;
                this.layout = GridViewModel.GridLayout.List;
                this.HasStableIds = false;
                
            }
        }

        /// <summary>
        /// One extra position per column for the header, and one extra column for checkboxes when
        /// selectable. Example: 4 columns, 3 rows, selectable gives 5 * 4 = 20 cells.
        /// </summary>
        public override int ItemCount => 
            ViewModel.IsSelectable ? (ViewModel.ColumnCount+1) * (DataSource.Count + 1) : ViewModel.ColumnCount * (DataSource.Count + 1);

        public override int GetItemViewType(int position)
        {
            RowAndColomnIndex pair = GetIndexFromPosition(position);
            // it is a header
            if (pair.RowIndex == -1)
            {
                return Resource.Layout.control_execution_gridview_header_cell;
            }

            // Checkcolumn
            if (pair.ColomnIndex == 0 && ViewModel.IsSelectable && pair.RowIndex != -1)
            {
                return Resource.Layout.control_execution_gridview_cell_check;
            }

            // normal data cell
            return Resource.Layout.control_execution_gridview_cell;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            RowAndColomnIndex pair = GetIndexFromPosition(position);
            // Skips the checkbox column so col indexes the view model's columns; in a selectable
            // grid the checkbox column becomes -1.
            int col = ViewModel.IsSelectable ? pair.ColomnIndex - 1 : pair.ColomnIndex;
            int row = pair.RowIndex;
            string text = string.Empty;

            // The checkbox cell takes its style from the row rather than from a cell, and binding
            // stops here; its identifier carries only the row, e.g. row 7 gives the prefix +
            // "r007".
            if (holder is CheckableGridControlViewHolder checkableViewHolder)
            {
                GridRow rowData = DataSource[row];
                GridCell.ColumnStyle style = new GridCell.ColumnStyle()
                {
                    Color = rowData.Style,
                    IsHeader = rowData.IsHeader,
                    IsSelected = rowData.IsSelected
                };
                checkableViewHolder.UpdateSelected(rowData.IsSelected, style);
                checkableViewHolder.SetCellIdentifierPrefix(ViewModel.ControlIndexPrefix + "r" + row.ToString("D3"), rowData.IsSelected);
                return;
            }
            if (holder is GridControlViewHolder viewHolder)
            {
                if (row < 0)
                {
                    // The header above the checkbox column arrives with col -1 and keeps empty
                    // text and no identifier.
                    if (col >= 0)
                    {
                        text = ViewModel.GetColumnheader(col);
                        viewHolder.SetCellIdentifierPrefix(ViewModel.ControlIndexPrefix + "c" + col.ToString("D3"));
                    }
                }
                else
                {
                     GridRow rowData = DataSource[row];
                    GridCell cellContent = rowData.VisibleCells[col];

                    // Checkbox Values are Translated
                    if (cellContent.IsCheck())
                    {
                        // bool.Parse accepts only "true" or "false" (any case) and throws on any
                        // other display text.
                        text = (bool.Parse(cellContent.DisplayText)) ? "✓" : "-";
                    } 
                    else
                    { 
                        text = cellContent.DisplayText;
                    }

                    GridCell.ColumnStyle style = cellContent.ColumnColorStyle;
                    viewHolder.UpdateSelected(rowData.IsSelected, style);
                    // Example: column 2, row 5 gives the prefix + "c002_r005".
                    viewHolder.SetCellIdentifierPrefix(ViewModel.ControlIndexPrefix + "c" + col.ToString("D3") + "_r" + row.ToString("D3"));
                }

                viewHolder.SetText(text);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The view type is already a layout id, so it is inflated as is; attachToRoot is false
            // because RecyclerView attaches the view itself.
            View v = LayoutInflater.From(parent.Context).Inflate(viewType, parent, false);
         
            if(viewType == Resource.Layout.control_execution_gridview_cell_check)
            {
                return new CheckableGridControlViewHolder(v, this);
            }

            return new GridControlViewHolder(v, this, ViewModel.IsSelectable, ViewModel.IsEditable);
        }

        public void OpenRowDetailView(int position)
        {
            int row = GetIndexFromPosition(position).RowIndex;

            if (row >= 0)
            {
                GridRow rowData = DataSource[row];
                this.ViewModel.EditRow(rowData.Identifier);
            }
        }
        public void ToggleSelectRow(int position)
        {
            int row = GetIndexFromPosition(position).RowIndex;

            if (row >= 0)
            {
                GridRow rowData = DataSource[row];
                this.ViewModel.SelectRowCommand.Execute(rowData);
                // Range(-1, ColumnCount + 1) yields -1 through ColumnCount - 1; in a selectable
                // grid -1 maps to the checkbox column, so every cell of the row is redrawn with
                // its new selection state.
                Enumerable.Range(-1, ViewModel.ColumnCount + 1)
                    .Select(col => GetRecyclerPositionFromColumnAndRowIndex(col, row))
                    .ForEach(pos => NotifyItemChanged(pos));
            }
        }

        public void SetLayout(GridViewModel.GridLayout layout)
        {
            this.layout = layout;
            this.NotifyDataSetChanged();
        }

        public RowAndColomnIndex GetIndexFromPosition(int position)
        {
            // Example: 3 rows give 4 positions per column, so position 9 is column 2, row 0, and
            // position 8 is column 2's header (row -1). The column still counts the checkbox
            // column.
            int col = position / (this.DataSource.Count + 1);
            int row = position % (this.DataSource.Count + 1) - 1; // minus the header
            return new RowAndColomnIndex(row, col);
        }

        /// <summary>
        /// Inverse of GetIndexFromPosition, taking a view-model column and a row with -1 for the
        /// header. Example: selectable, 3 rows, column 1, row 2 gives 2 * 4 + 3 = 11.
        /// </summary>
        private int GetRecyclerPositionFromColumnAndRowIndex(int col, int row)
        {
            if (ViewModel.IsSelectable)
            {
                return (col + 1) * (DataSource.Count + 1) + row + 1;

            }
            return col * (DataSource.Count + 1) + row + 1;
        }
    }

    public class RowAndColomnIndex
    {
        public RowAndColomnIndex(int rowIndex, int colomnIndex)
        {
            this.RowIndex = rowIndex;
            this.ColomnIndex = colomnIndex;
        }

        public int RowIndex { get; private set; }
        public int ColomnIndex { get; private set; }
    }
}
