using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    /// <summary>
    /// A virtual view acting on behalf of <see cref="RecyclerView"/> to be able to bind the different virtual child views belonging to the root list navigation bar.
    /// </summary>
    internal class JoinStepVirtualView : IJoinStepView
    {
        private IViewFinder _view;
        private bool _isBusy;
        private string _text = "";
        private string _refreshText = "";

        public JoinStepVirtualView(RecyclerView recyclerView)
        {
            RecyclerView = recyclerView;
        }

        public RecyclerView RecyclerView { get; }

        public IJoinStepPresenter Presenter { get; private set; }

        public void Inject(IJoinStepPresenter presenter)
        {
            Presenter = presenter;
            Presenter.OnInitialize.Start();
        }

        public void Initialize(string text, string refreshText, bool isBusy)
        {
            // These values are stored before the adapter is set because BindView reads them when
            // the row is bound.
            _text = text;
            _refreshText = refreshText;
            _isBusy = isBusy;
            // Each call replaces the adapter with a new single-row adapter.
            RecyclerView.SetAdapter(new SingleItemAdapter(Resource.Layout.Item_JoinStep, BindView).ToRealAdapter());
        }

        public void UpdateBusyness(bool isBusy)
        {
            // _view is null until the row is bound, so calls before that only store the flag,
            // which BindView applies. The spinner and the refresh button are shown one at a time.
            _isBusy = isBusy;
            _view?.ProgressBar(Resource.Id.joinStepRefreshProgressBar)?.SetConditionalVisibility(isBusy);
            _view?.Button(Resource.Id.joinStepRefreshButton)?.SetConditionalVisibility(!isBusy);
        }

        private void BindView(IViewFinder view)
        {
            _view = view;
            _view.Button(Resource.Id.joinStepRefreshButton).SetOnClickListener(new ActionClickListener(RefreshClicked));
            _view.TextView(Resource.Id.joinStepTitle).Text = _text;
            _view.Button(Resource.Id.joinStepRefreshButton).Text = _refreshText;
            UpdateBusyness(_isBusy);
        }

        private void RefreshClicked() => Presenter.OnRefresh.Start();
    }
}
