/*
 * Lists the errands of a sub-task and lets the user open, remove or add them. OnCreate sets the
 * layout and a list manager, then passes the errand instance id from the intent to the injector
 * together with the activity. Inject enrols the view, keeps the unenroller for OnDestroy and
 * starts initialization. Initialize sets the title and the add button; UpdateErrands swaps in a
 * fresh adapter over the given list. TransitionToExecutionView starts the execution screen for a
 * job id.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask.ErrandList
{
    /// <summary>
    /// The errands of a sub-task: a tap opens one, the add button starts a new one.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.Execution")]
    public class SubTaskErrandListActivity : EjectableLoggedInActivity, ISubTaskErrandListView
    {
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
        private ISubTaskErrandListPresenter _presenter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.subtask_errand_list);
            base.OnCreate(savedInstanceState);

            // LinearLayoutManager arranges the errands as a vertical list; a RecyclerView shows
            // nothing without a layout manager.
            this.RecyclerView(Resource.Id.errandListRecyclerView).SetLayoutManager(new LinearLayoutManager(this));
            ViewInjector.Instance.Inject(Intent.Extras.GetGuid(ExecutionBundleKeys.ErrandInstanceIdKey), this);
        }

        public void Inject(ISubTaskErrandListPresenter presenter)
        {
            _presenter = presenter;
            _presenterUnenroller.Put(presenter.Enrol(this));
            _presenter.OnInitialize.Start();
        }

        public void Initialize(Guid identity, string title, IReadOnlyList<Errand> errands, bool canAdd)
        {
            this.TextView(Resource.Id.errandListTitle).Text = title;
            var add = this.MaterialButton(Resource.Id.errandListAddButton);
            // With canAdd false, the button is Gone: it takes no space and cannot be tapped.
            add.Visibility = canAdd ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            add.SetOnClickListener(new ActionClickListener(() => _presenter.OnAddErrand.Start()));
            UpdateErrands(errands);
        }

        public void UpdateErrands(IReadOnlyList<Errand> errands)
        {
            // Each call builds a new adapter and replaces the old one, so the whole list is
            // rebound. The presenter's open and remove steps are passed in as callbacks.
            var adapter = new ErrandListAdapter(new DialogViewer(this), errands, _presenter.OnOpenErrand.Start, _presenter.OnRemoveErrand.Start);
            this.RecyclerView(Resource.Id.errandListRecyclerView).SetAdapter(adapter.ToRealAdapter());
        }

        public void TransitionToExecutionView(Guid jobId)
        {
            var intent = new Intent(this, typeof(ExecutionActivity));
            // The job id goes into the extras under HomeViewBundleKeys.ExecutionIdKey. Finish is
            // not called, so this list stays on the back stack.
            intent.PutExtras(new BundleBuilder().WithGuid(HomeViewBundleKeys.ExecutionIdKey, jobId).Build());
            StartActivity(intent);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Detaches this view from the presenter once the activity is destroyed.
            _presenterUnenroller.Do(u => u.Unenrol());
        }
    }
}
