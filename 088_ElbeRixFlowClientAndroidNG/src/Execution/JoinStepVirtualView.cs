/*
 * Drives a join-step screen shown as one item in a RecyclerView for an IJoinStepPresenter. Inject
 * stores the presenter and starts its OnInitialize. Initialize caches the status text, the button
 * text and the busy flag, then installs a one-item adapter whose bind callback fills the view. The
 * busy state switches between a progress bar and the refresh button, and a refresh click starts
 * the presenter's OnRefresh.
 */
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Android.NG.Execution {
    class JoinStepVirtualView : IJoinStepView {

        private IViewFinder _view;
        private bool _isBusy;
        private string _text = "";
        private string _refreshText = "";

        public JoinStepVirtualView(RecyclerView recyclerView) {
            RecyclerView = recyclerView;
        }

        public RecyclerView RecyclerView { get; }
        public IJoinStepPresenter Presenter { get; private set; }
        
        public void Inject(IJoinStepPresenter presenter) {
            Presenter = presenter;
            Presenter.OnInitialize.Start();
        }

        public void Initialize(string text, string refreshText, bool isBusy) {
            _text = text;
            _refreshText = refreshText;
            _isBusy = isBusy;

            // The fields are set before the adapter is installed because BindView reads them when
            // the item gets bound.
            var adapter = new SingleItemAdapter(Resource.Layout.view_join, BindView);
            RecyclerView.SetAdapter(adapter.ToRealAdapter());
        }

        /// <summary>
        /// Before the item is bound, _view is null and this call only stores the state.
        /// </summary>
        public void UpdateBusyness(bool isBusy) {
            _isBusy = isBusy;
            _view?.ProgressBar(Resource.Id.JoinStepProgressBar)?.SetConditionalVisibility(isBusy);
            _view?.Button(Resource.Id.JoinStepRefreshButton)?.SetConditionalVisibility(!isBusy);
        }

        private void BindView(IViewFinder view) {
            // The finder is kept so that UpdateBusyness can reach the views after binding.
            _view = view;
            _view.Button(Resource.Id.JoinStepRefreshButton).SetOnClickListener(new ActionClickListener(RefreshClicked));
            _view.TextView(Resource.Id.JoinStepStatusText).Text = _text;
            _view.Button(Resource.Id.JoinStepRefreshButton).Text = _refreshText;

            // Reapplies the cached flag, so a busy change that arrived before binding still shows
            // once the item is bound.
            UpdateBusyness(_isBusy);
        }

        private void RefreshClicked() {
            Presenter.OnRefresh.Start();
        }
    }
}
