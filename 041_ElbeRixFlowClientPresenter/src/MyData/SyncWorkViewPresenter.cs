/*
 * Drives the sync work overview page with commands. Initialize only tells the view to initialize,
 * start loads the categorized group info and posts it, and clicking a group posts a transition to
 * that group's content view. While a view is enrolled, each group status change from the querist
 * is forwarded to the view.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public class SyncWorkViewPresenter : PagePresenter<ISyncWorkView>, ISyncWorkViewPresenter
{
        private readonly ISyncWorkViewQuerist _querist;

        public SyncWorkViewPresenter(
                ISyncWorkViewQuerist querist,
                IUIThreadRunner runner
        ) : base(runner)
        {
                _querist = querist;

                // Unlike the other presenters in this folder, the base gets only the runner, and
                // the commands are constructed directly rather than through an action factory.
                OnInitialize = new ActionStartableCommand(Initialize);
                OnStarted = new UICommand(Started);
                OnGroupClicked = new ActionStartableCommand<ExecutionId>(GroupClicked);
        }

        public IStartableCommand OnInitialize { get; }
        public IUICommand OnStarted { get; }
        public IStartableCommand<ExecutionId> OnGroupClicked { get; }
        
        protected override void OnViewEnrolled()
        {
                _querist.WorkItemGroupChanged += ReceiveSyncWorkItemStatusUpdate;
        }

        protected override void OnViewUnenrolled()
        {
                _querist.WorkItemGroupChanged -= ReceiveSyncWorkItemStatusUpdate;
        }
        
        private void Initialize()
        {
                View.Post(view => view.Initialize());
        }
        
        private async Task Started()
        {
                // The async sequence is drained into a list first, so the view receives all groups
                // in one post.
                var apps = await _querist.GetCategorizedSyncWorkGroupInfo().ToListAsync();

                View.Post(view => view.Started(apps));
        }

        /// <summary>
        /// Each event posts an update for the one group it carries.
        /// </summary>
        private void ReceiveSyncWorkItemStatusUpdate(object? _, SyncWorkGroupInfo syncWorkGroupInfo)
        {
                View.Post(v => v.UpdateSyncWorkGroupStatus(syncWorkGroupInfo));
        }

        private void GroupClicked(ExecutionId id)
        {
                View.Post(view => view.TransitionToSyncWorkContentView(id));
        }
}
