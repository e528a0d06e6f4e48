/*
 * Android grid header showing a title, a search box, a layout-mode toggle and a camera-scanner
 * button, and relaying user actions to the grid header presenter. Inject stores the presenter and
 * starts its OnInitialize command; every click and query handler dereferences that presenter, so
 * Inject must run before any listener fires. Initialize fills the widgets and wires the listeners.
 * The fields _mode and _filter hold the last known view mode and filter, and the handlers compare
 * against them before calling the presenter.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Header
{
    internal class GridHeaderView : ControlBase, IGridHeaderView
    {
        public GridHeaderView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            
        }

        #region Member

        private IGridHeaderPresenter _presenter;

        private GridViewMode _mode;
        private string _filter;

        private TextView HeaderPrompt => this.TextView(Resource.Id.gridHeaderPrompt);
        private ImageButton LayoutModeButton => this.ImageButton(Resource.Id.gridLayoutModeButton);
        private SearchView SearchView => this.SearchView(Resource.Id.gridHeaderSearchView);
        private ImageButton CameraScannerButton => this.ImageButton(Resource.Id.gridCameraScannerButton);
        
        #endregion

        #region ControlBase

        protected override IControlPresenter ControlPresenter => _presenter;

        #endregion

        #region IGridHeaderView Impl

        public void Initialize(string title, GridViewMode viewMode, string filter, bool isBusy, bool supportCameraScanner)
        {
            _filter = filter;
            _mode = viewMode;

            HeaderPrompt.Text = title;
            HeaderPrompt.Visibility = !String.IsNullOrEmpty(title) ? ViewStates.Visible : ViewStates.Gone;

            SearchView.SetQuery(filter, false);
            // An empty filter leaves the search view collapsed to its icon; an existing filter
            // shows it expanded.
            SearchView.Iconified = String.IsNullOrEmpty(filter);

            // Int32.MaxValue lets the expanded search view take all the width available.
            SearchView.SetMaxWidth(Int32.MaxValue);
            SearchView.SetOnKeyListener(new OpenSearchViewKeyListener());
            // The first callback forwards only empty text, which clears the filter; the second
            // forwards every text.
            SearchView.SetOnQueryTextListener(new QueryTextListener(text =>
            {
                if (String.IsNullOrEmpty(text))
                    QueryTextChangeHandler(String.Empty);
            }, QueryTextChangeHandler));
            SearchView.SetOnCloseListener(new CloseActionListener(() => QueryTextChangeHandler(String.Empty)));

            UpdateLayoutModeButton(viewMode);
            LayoutModeButton.SetOnClickListener(new ActionClickListener(ChangeLayoutModeClick));

            CameraScannerButton.Visibility = supportCameraScanner ? ViewStates.Visible : ViewStates.Gone;
            CameraScannerButton.SetOnClickListener(new ActionClickListener(() => _presenter.OnRequestCameraScanner.Run()));

            UpdateBusyness(isBusy);
        }

        private void UpdateLayoutModeButton(GridViewMode viewMode)
        {
            // Tiles shows the apps icon; any other mode shows the reorder icon.
            LayoutModeButton.SetImageResource(viewMode == GridViewMode.Tiles ? Resource.Drawable.ic_vector_apps : Resource.Drawable.ic_vector_reorder);
        }

        private void ChangeLayoutModeClick()
        {
            // Requests the opposite mode (Tiles gives List, any other mode gives Tiles) without
            // changing _mode; _mode only follows a later UpdateViewMode.
            _presenter.OnChangeViewMode.Start(_mode == GridViewMode.Tiles ? GridViewMode.List : GridViewMode.Tiles);
        }

        private void QueryTextChangeHandler(string text)
        {
            // Skips repeats, for example when the close listener and the empty-text callback both
            // report an empty string, so OnChangeFilter starts once.
            if (_filter.Equals(text)) return;
            _filter = text;

            _presenter.OnChangeFilter.Start(text);
        }

        public void Inject(IGridHeaderPresenter presenter)
        {
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        public void UpdateViewMode(GridViewMode viewMode)
        {
            _mode = viewMode;
            UpdateLayoutModeButton(viewMode);
        }

        public void UpdateBusyness(bool isBusy)
        {
            LayoutModeButton.Enabled = !isBusy;
            // While busy, the toggle is disabled along with the search view's children.
            SearchView.SetChildrenEnabled(!isBusy);
        }
        
        #endregion
    }
}
