/*
 * The Android view behind the grid table control, driven by an IGridTablePresenter through the
 * IGridTableView callbacks. Inject stores the presenter and starts its initialize command. The
 * presenter then pushes rows, sorting, busy state and selection back through the Update methods.
 * The full row list is kept in _rows, but the adapter only ever receives the first 15 rows, and
 * the show-more button asks the presenter to show all of them. CreateAdapter measures header and
 * body text with detached TextViews, builds the column layout and row heights, and wires the
 * presenter's selection and sorting commands into a new GridTableAdapter.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Dialog;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.IControls.Grid;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using System.Threading.Tasks;
using GridSelectionMode = ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table.GridSelectionMode;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Table
{
    public class GridTableView : ControlBase, IGridTableView
    {
        private IGridTablePresenter _presenter;
        private GridTableAdapter _adapter;
        private IGridLayoutFactory _layoutFactory;
        private View _loadMask;

        /// <summary>
        /// One 250 ms throttle state; the same instance goes to the show-more click listener and to
        /// the adapter.
        /// </summary>
        private readonly ThrottleState _throttleState;

        /// <summary>
        /// Starts as no sorting; UpdateRows replaces it, and the adapter receives it on every row
        /// refresh.
        /// </summary>
        private IMaybe<GridSorting> _currentSorting = Actually.No<GridSorting>();

        /// <summary>
        /// Holds every row from the last UpdateRows, not just the displayed ones; the row height
        /// lookup searches this list.
        /// </summary>
        private IReadOnlyList<GridTableRow> _rows = new List<GridTableRow>();

        public GridTableView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetInnerPadding(0);

            _throttleState = new ThrottleState(System.TimeSpan.FromMilliseconds(250));
        }

        protected override ElbeRix.Flow.Client.Presenter.Execution.Controls.IControlPresenter ControlPresenter => _presenter;

        private void SetShowMoreButton(bool showMore, string showMoreText)
        {
            ShowMoreButton.Visibility = showMore ? ViewStates.Visible : ViewStates.Gone;
            ShowMoreButton.Text = showMoreText;

            // SetOnClickListener replaces any earlier listener, so repeated UpdateRows calls leave
            // a single click handler.
            ShowMoreButton.SetOnClickListener(
                new ThrottleActionClickListener(OpenFullscreen, _throttleState));
        }

        public void UpdateDeleteEnabledness(bool enabled)
        {
            DeleteButton.Enabled = enabled;
        }

        public void SelectAll()
        {
            // Pushes the first 15 stored rows again, with the current sorting, so the adapter
            // rebinds them.
            _adapter.UpdateRows(_rows.Take(15).ToList(), _currentSorting);
        }

        public void DeselectAll()
        {
            // Does the same refresh as SelectAll: the first 15 stored rows are sent again with the
            // current sorting.
            _adapter.UpdateRows(_rows.Take(15).ToList(), _currentSorting);
        }

        private void OpenFullscreen()
        {
            _presenter.OnShowAll.Start();
        }

        public void Inject(IGridTablePresenter presenter)
        {
            _presenter = presenter;
            // The presenter is stored before its initialize command starts, so any view method
            // reached in response can already use _presenter.
            _presenter.OnInitialize.Start();
        }

        private async ValueTask<GridTableAdapter> CreateAdapter(
            IReadOnlyList<GridTableColumn> columns, 
            IReadOnlyList<GridTableRow> rows, 
            GridSelectionMode selectionMode, 
            Func<GridRowId, Task> openRowAction, 
            int viewWidth, 
            bool isReadOnly, 
            SelectednessStatus selectedStatus,
            GridRowHeight rowHeight)
        {
            var headerMeasurer = CreateHeaderTextMeasurer();
            var bodyMeasurer = CreateBodyTextMeasurer(rowHeight);
            // The layout factory sizes columns from the measured header and body text, the
            // available view width, and standard column sizes scaled by the context's scale
            // factor.
            var layout = await _layoutFactory.CreateLayout(
                headerMeasurer, 
                bodyMeasurer, 
                viewWidth, 
                ColumnStandardSizeLookup.StandardSizeLookup(Context.GetScaleFactor()));

            // The lookup reads the _rows field, not the rows argument, and First throws
            // InvalidOperationException when no stored row has the requested id.
            var heightMap = RowHeightMap.Create(
                rowId => _rows.First(r => r.RowId == rowId), 
                layout,
                bodyMeasurer,
                50);

            return new GridTableAdapter(
                columns, 
                rows, 
                selectionMode, 
                openRowAction, 
                _presenter.OnSelectRow, 
                _presenter.OnDeselectRow, 
                _presenter.OnSelectAllRows,
                _presenter.OnDeselectAllRows,
                layout, 
                heightMap,
                isReadOnly,
                TableRecyclerView,
                AdapterColumnClicked, 
                _currentSorting,
                selectedStatus,
                _throttleState,
                rowHeight);
        }

        private void AdapterColumnClicked(int column)
        {
            _presenter.OnChangeSorting.Start(column);
        }

        private ITextMeasurer CreateHeaderTextMeasurer()
        {
            var inflater = LayoutInflater.From(Context);
            var textView = (TextView) inflater.Inflate(Resource.Layout.Item_Control_Grid_Table_ColumnHeader, null);
            // The ascending sort icon is set as the right-hand drawable, so measured header widths
            // include room for a sort indicator.
            textView.SetCompoundDrawablesWithIntrinsicBounds(null, null, ContextCompat.GetDrawable(textView.Context, Resource.Drawable.grid_ascending), null);
            return new TextMeasurer(textView);
        }

        private ITextMeasurer CreateBodyTextMeasurer(GridRowHeight rowHeight)
        {
            var inflater = LayoutInflater.From(Context);
            // The body text view is inflated from the layout chosen for the row height, so
            // measurements match the style of rows at that height.
            var textView = (TextView) inflater.Inflate(GridRowSizeResourceResolver.GetResource(rowHeight), null);

            return new TextMeasurer(textView);
        }

        private GridTableLayoutManager CreateLayoutManager()
        {
            // Passing true selects the horizontal orientation of GridTableLayoutManager.
            return new GridTableLayoutManager(Context, true);
        }

        public void UpdateRows(IReadOnlyList<GridTableRow> rows, IMaybe<GridSorting> sorting, bool showMore, string showMoreText)
        {
            // Sorting and rows are stored before the adapter refresh, so later SelectAll or
            // DeselectAll calls and the row height lookup use this data.
            _currentSorting = sorting;
            _rows = rows;

            // Rows that arrive before an adapter exists are only stored, and the show-more button
            // is still updated.
            _adapter?.UpdateRows(rows.Take(15).ToList(), _currentSorting);

            SetShowMoreButton(showMore, showMoreText);
        }
        
        public void UpdateBusyness(bool busy)
        {
            // Visibility changes at once; when busy, the mask also fades in over 200 ms.
            _loadMask.Visibility = busy ? ViewStates.Visible : ViewStates.Gone;

            if (busy)
                _loadMask.FadeIn(200);
        }

        public void UpdateSelectedness(GridRowId rowId)
        {
            // Expects an adapter to exist already, because _adapter is used here without a null
            // check.
            _adapter.UpdateSelectedness(rowId);
        }

        public void UpdateMultiselectStatus(SelectednessStatus selectedStatus)
        {
            // Expects an adapter to exist, as UpdateSelectedness does.
            _adapter.UpdateMultiSelectionStatus(selectedStatus);
        }

        public void EditRow(IGridDetailPresenter presenter)
        {}

        public void UpdateAllowAddEnabledness(bool enabled)
        {}
        
        public void ValueChanged()
        {}

        private RecyclerView TableRecyclerView => this.RecyclerView(Resource.Id.gridTableRecyclerView);
        private MaterialButton ShowMoreButton => this.MaterialButton(Resource.Id.gridTableShowAllButton);
        private MaterialButton AddButton => this.MaterialButton(Resource.Id.gridTableAddButton);
        private MaterialButton DeleteButton => this.MaterialButton(Resource.Id.gridTableDeleteButton);

        private void AddRow()
        {
            _presenter.OnAddRow.Start();
        }

        private void DeleteSelectedRows()
        {
            // Context is cast with as, so a context that is not an AppCompatActivity gives the
            // dialog viewer null.
            _presenter.OnDeleteSelectedRows.Start(new DialogViewer(Context as AppCompatActivity));
        }
 
    }
} 
