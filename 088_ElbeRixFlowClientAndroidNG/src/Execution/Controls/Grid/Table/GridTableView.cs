/*
 * Android control that shows a grid as a recycler-based table driven by a presenter. Inject stores
 * the presenter and starts its initialize command. Initialize then configures the add, delete and
 * show-more buttons, measures header and body text, builds the column layout and attaches an
 * adapter. The full row list and sorting are kept in fields, but the adapter only ever receives
 * the first 15 rows. The load mask is found in Initialize, and the adapter is assigned only after
 * its await completes. UpdateBusyness, UpdateSelectedness and UpdateMultiselectStatus therefore
 * need Initialize to have finished, while UpdateRows skips the adapter while it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using ElbeRix.Framework.Util;
using Google.Android.Material.Button;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Table
{
    public class GridTableView : ControlBase, IGridTableView
    {
        private IGridTablePresenter _presenter;
        private GridTableAdapter _adapter;
        private View _loadMask;
        private IGridLayoutFactory _layoutFactory;
        /// <summary>
        /// One throttle state is shared by every button listener and passed to the adapter, so all
        /// of their clicks go through the same 250 ms throttle.
        /// </summary>
        private readonly ThrottleState _throttleState;

        private IMaybe<GridSorting> _currentSorting = Actually.No<GridSorting>();
        /// <summary>
        /// Holds the complete row list, not just the 15 rows handed to the adapter. Row-height
        /// lookups search it by id.
        /// </summary>
        private IReadOnlyList<GridTableRow> _rows = new List<GridTableRow>();

        public GridTableView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetInnerPadding(0);
            
            _throttleState = new ThrottleState(TimeSpan.FromMilliseconds(250));
        }

        protected override IControlPresenter ControlPresenter => _presenter;

        private void SetShowMoreButton(bool showMore, string showMoreText)
        {
            ShowMoreButton.Visibility = showMore ? ViewStates.Visible : ViewStates.Gone;
            ShowMoreButton.Text = showMoreText;
            // A new throttled listener replaces the previous one on each call.
            ShowMoreButton.SetOnClickListener(new ThrottleActionClickListener(OpenFullscreen, _throttleState));
        }

        public void UpdateDeleteEnabledness(bool enabled)
        {
            DeleteButton.Enabled = enabled;
        }

        /// <summary>
        /// Rebinds the adapter with the first 15 stored rows and the current sorting. DeselectAll
        /// does exactly the same.
        /// </summary>
        public void SelectAll()
        {
            _adapter.UpdateRows(_rows.Take(15).ToList(), _currentSorting);
        }

        public void DeselectAll()
        {
            _adapter.UpdateRows(_rows.Take(15).ToList(), _currentSorting);
        }

        private void OpenFullscreen()
        {
            _presenter.OnShowAll.Start();
        }

        /// <summary>
        /// The presenter must be stored before its initialize command starts, because button
        /// handlers and ControlPresenter read this field.
        /// </summary>
        public void Inject(IGridTablePresenter presenter)
        {
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        public async void Initialize(IReadOnlyList<GridTableColumn> columns, IReadOnlyList<GridTableRow> rows, IMaybe<GridSorting> sorting,
            IGridLayoutFactory layoutFactory, GridSelectionMode gridSelectionMode, bool isReadOnly, bool allowAdd, bool allowDelete,
            string addText, string deleteText, string searchText, string rowsPerPageText, bool showMore, string showMoreText, string title,
            string searchFilter, bool isBusy, bool deleteEnabled, SelectednessStatus selectedStatus, GridInstanceId gridInstanceId,
            GridRowHeight rowHeight, bool supportsCameraScanning, Guid controlId)
        {
            // The fields are set before the awaited layout work, so the row-height lookup inside
            // CreateAdapter sees this row list.
            _layoutFactory = layoutFactory;
            _currentSorting = sorting;
            _rows = rows;
            // The load mask must be found before UpdateBusyness below, which sets its visibility.
            _loadMask = this.ViewGroup(Resource.Id.grid_table_load_mask);

            AddButton.Text = addText;
            // The button shows only when adding is allowed and the grid is editable. For example,
            // allowAdd true with isReadOnly true gives Gone.
            AddButton.Visibility = allowAdd && !isReadOnly ? ViewStates.Visible : ViewStates.Gone;
            AddButton.SetOnClickListener(new ThrottleActionClickListener(UploadButtonClicked, _throttleState));
            DeleteButton.Text = deleteText;
            DeleteButton.Visibility = allowDelete && !isReadOnly ? ViewStates.Visible : ViewStates.Gone;
            DeleteButton.SetOnClickListener(new ThrottleActionClickListener(RemoveSelectedButtonClicked, _throttleState));
            UpdateDeleteEnabledness(deleteEnabled);
            SetShowMoreButton(showMore, showMoreText);
            UpdateBusyness(isBusy);

            // The layout manager is attached first. The adapter follows only after the
            // asynchronous layout calculation.
            TableRecyclerView.SetLayoutManager(CreateLayoutManager());
            // Only the first 15 rows go to the adapter. The recycler's width at this moment is
            // used as the available width, and opening a row forwards its id to the presenter's
            // open-row command.
            _adapter = await CreateAdapter(columns, rows.Take(15).ToList(), gridSelectionMode, id => _presenter.OnOpenRow.Run(id),
                TableRecyclerView.Width, isReadOnly, selectedStatus, rowHeight);
            TableRecyclerView.SetAdapter(_adapter);
        }

        /// <summary>
        /// Measures header and body text, lets the layout factory size the columns within viewWidth
        /// using standard sizes scaled by the device scale factor, and then builds row heights from
        /// that layout. All presenter commands and the shared throttle state are wired into the new
        /// adapter.
        /// </summary>
        private async ValueTask<GridTableAdapter> CreateAdapter
        (
          IReadOnlyList<GridTableColumn> columns, IReadOnlyList<GridTableRow> rows, GridSelectionMode selectionMode,
          Func<GridRowId, Task> openRowAction, int viewWidth, bool isReadOnly,
          SelectednessStatus selectedStatus, GridRowHeight rowHeight
        )
        {
            var headerMeasurer = CreateHeaderTextMeasurer();
            var bodyMeasurer = CreateBodyTextMeasurer(rowHeight);

            var layout = await _layoutFactory.CreateLayout(headerMeasurer, bodyMeasurer, viewWidth,
                ColumnStandardSizeLookup.StandardSizeLookup(Context.GetScaleFactor()));

            // Row ids are resolved against the full stored list at lookup time. First throws if an
            // id is not present there.
            var rowHeights = RowHeightMap.Create(rowId => _rows.First(r => r.RowId == rowId), layout, bodyMeasurer, 50);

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
              rowHeights,
              isReadOnly,
              TableRecyclerView,
              AdapterColumnClicked,
              _currentSorting,
              selectedStatus,
              _throttleState,
              rowHeight
            );
        }

        /// <summary>
        /// The clicked column index is passed unchanged to the presenter's sorting command.
        /// </summary>
        private void AdapterColumnClicked(int column)
        {
            _presenter.OnChangeSorting.Start(column);
        }

        /// <summary>
        /// The chevron is added as an end drawable, so measured header widths include the space it
        /// takes.
        /// </summary>
        private ITextMeasurer CreateHeaderTextMeasurer()
        {
            var headerText = (TextView) LayoutInflater.From(Context)
              .Inflate(Resource.Layout.grid_table_header_text, null);
            headerText.SetCompoundDrawablesWithIntrinsicBounds(null, null,
              ContextCompat.GetDrawable(headerText.Context, Resource.Drawable.ic_chevron_right), null);

            return new TextMeasurer(headerText);
        }

        /// <summary>
        /// The body template comes from the row-height setting, so measured heights follow the
        /// chosen row size.
        /// </summary>
        private ITextMeasurer CreateBodyTextMeasurer(GridRowHeight rowHeight)
        {
            return new TextMeasurer((TextView) LayoutInflater.From(Context)
              .Inflate(GridRowSizeResourceResolver.GetResource(rowHeight), null));
        }

        /// <summary>
        /// Passing true makes the table scroll horizontally.
        /// </summary>
        private GridTableLayoutManager CreateLayoutManager()
        {
            return new GridTableLayoutManager(Context, true);
        }

        /// <summary>
        /// Stores the full list and sorting, then gives the adapter the first 15 rows if the
        /// adapter already exists. For example, 40 rows leave 15 displayed, and showMore controls
        /// whether the show-more button appears.
        /// </summary>
        public void UpdateRows(IReadOnlyList<GridTableRow> rows, IMaybe<GridSorting> sorting, bool showMore, string showMoreText)
        {
            _currentSorting = sorting;
            _rows = rows;
            
            _adapter?.UpdateRows(rows.Take(15).ToList(), _currentSorting);

            SetShowMoreButton(showMore, showMoreText);
        }

        /// <summary>
        /// Showing the mask fades it in. Hiding it takes effect immediately, with no animation.
        /// </summary>
        public void UpdateBusyness(bool busy)
        {
            _loadMask.Visibility = busy ? ViewStates.Visible : ViewStates.Gone;
            if (busy)
            {
                ViewAnimationHelper.FadeIn(_loadMask);
            }
        }

        public void UpdateSelectedness(GridRowId rowId)
        {
            _adapter.UpdateSelectedness(rowId);
        }

        public void UpdateMultiselectStatus(SelectednessStatus selectedStatus)
        {
            _adapter.UpdateMultiSelectionStatus(selectedStatus);
        }

        public void EditRow(IGridDetailPresenter presenter)
        {
           
        }

        public void UpdateAllowAddEnabledness(bool enabled)
        {
            
        }

        public void ValueChanged()
        {
           
        }

        /// <summary>
        /// These properties look up their view again on every access rather than caching it.
        /// </summary>
        private RecyclerView TableRecyclerView => this.RecyclerView(Resource.Id.grid_table_recycler);
        private MaterialButton ShowMoreButton => this.MaterialButton(Resource.Id.grid_table_expand);
        private MaterialButton AddButton => this.MaterialButton(Resource.Id.grid_table_add);
        private MaterialButton DeleteButton => this.MaterialButton(Resource.Id.grid_table_delete);

        /// <summary>
        /// Handler for the Add button: it starts the presenter's add-row command.
        /// </summary>
        private void UploadButtonClicked()
        {
            _presenter.OnAddRow.Start();
        }

        private void RemoveSelectedButtonClicked()
        {
            // The delete command receives a dialog viewer built from this control's context as the
            // hosting activity.
            _presenter.OnDeleteSelectedRows.Start(new DialogViewer(Context as AppCompatActivity));
        }
    }
}
