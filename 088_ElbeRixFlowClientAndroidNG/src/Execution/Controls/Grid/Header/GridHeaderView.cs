/*
 * Grid header control that shows a title, a search box, a layout-mode toggle and an optional
 * camera-scanner button, and reports user actions to an injected grid header presenter. Inject
 * stores the presenter and starts its initialize action; Initialize then fills the widgets and
 * wires listeners. The search box and the toggle send changes back through the presenter's
 * actions. The view keeps the current mode and filter locally so it can toggle the mode and skip
 * repeated filter reports.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Header
{
    internal class GridHeaderView : ControlBase, IGridHeaderView
    {
        public GridHeaderView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override IControlPresenter ControlPresenter => _presenter;

        private IGridHeaderPresenter _presenter;
        /// <summary>
        /// Last mode applied to the view; the toggle click reads it to pick the opposite mode.
        /// </summary>
        private GridViewMode _mode;
        /// <summary>
        /// Last filter reported or received, compared against new query text to avoid sending the
        /// same filter twice.
        /// </summary>
        private string _filter;

        TextView HeaderPrompt => this.TextView(Resource.Id.view_grid_header_prompt);

        ImageButton LayoutModeButton => this.ImageButton(Resource.Id.view_grid_header_mode);

        SearchView SearchView => this.SearchView(Resource.Id.view_grid_header_search);

        ImageButton CameraScannerButton => this.ImageButton(Resource.Id.view_grid_header_camera_scanner);

        public void Initialize(string title, GridViewMode viewMode, string filter, bool isBusy, 
            bool supportCameraScanner)
        {
            _filter = filter;
            _mode = viewMode;

            HeaderPrompt.Text = title;
            HeaderPrompt.Visibility = string.IsNullOrEmpty(title) ? ViewStates.Gone : ViewStates.Visible;

            SearchView.SetQuery(filter, false);
            // The search box starts collapsed when there is no filter and expanded to show an
            // existing one.
            SearchView.Iconified = string.IsNullOrEmpty(filter);
            SearchView.SetMaxWidth(int.MaxValue);
            SearchView.SetOnKeyListener(new OpenSearchViewKeyListener());
            SearchView.SetOnQueryTextListener(new QueryTextListener(GetQueryTextHandler(), QueryTextChangeHandler));
            // Closing the search box sends an empty string, so an active filter is cleared exactly
            // once.
            SearchView.SetOnCloseListener(new CloseActionListener(() => QueryTextChangeHandler(string.Empty)));

            UpdateLayoutModeButton(viewMode);
            LayoutModeButton.SetOnClickListener(new ActionClickListener(ChangeLayoutModeClick));
            CameraScannerButton.Visibility = supportCameraScanner ? ViewStates.Visible : ViewStates.Gone;
            CameraScannerButton.SetOnClickListener(new ActionClickListener(
                        () => _presenter.OnRequestCameraScanner.Run()));

            // Busy state is applied after the widgets are set up, so it can disable them.
            UpdateBusyness(isBusy);
        }

        void UpdateLayoutModeButton(GridViewMode viewMode)
        {
            LayoutModeButton.SetImageResource(viewMode == GridViewMode.Records ? Resource.Drawable.outline_view_list_24
                        : Resource.Drawable.outline_table_chart_24);
        }

        void ChangeLayoutModeClick()
        {
            // Records switches to Table; any other mode switches to Records.
            _presenter.OnChangeViewMode.Start(_mode == GridViewMode.Records
                        ? GridViewMode.Table
                        : GridViewMode.Records);
        }

        Action<string> GetQueryTextHandler()
        {
            // Only an empty or null query is forwarded, always as string.Empty; non-empty text is
            // ignored here.
            return text =>
            {
                if (string.IsNullOrEmpty(text))
                {
                    QueryTextChangeHandler(string.Empty);
                }
            };
        }

        void QueryTextChangeHandler(string text)
        {
            // With filter "ab", text "ab" returns here, while text "" stores "" and starts
            // OnChangeFilter.
            if (_filter.Equals(text))
            {
                return;
            }

            _filter = text;
            _presenter.OnChangeFilter.Start(text);
        }

        public void Inject(IGridHeaderPresenter presenter)
        {
            // The presenter is stored before its initialize action starts, so click and query
            // handlers can reach it.
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        public void UpdateViewMode(GridViewMode viewMode)
        {
            // Only the stored mode and icon change here; the presenter is not notified.
            _mode = viewMode;

            UpdateLayoutModeButton(viewMode);
        }

        public void UpdateBusyness(bool isBusy)
        {
            // The camera-scanner button is not affected by the busy state.
            LayoutModeButton.Enabled = !isBusy;
            SearchView.SetChildrenEnabled(!isBusy);
        }
    }
}
