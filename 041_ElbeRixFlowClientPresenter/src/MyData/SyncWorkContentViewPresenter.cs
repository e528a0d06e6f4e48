/*
 * Presents the sync work items of one app. On initialize it loads the items and the app's name and
 * hands them to the view. Retry and skip requests go straight to the mutator, and while a view is
 * enrolled each WorkItemChanged event from the querist is forwarded to the view. Opening the
 * contextual menu builds a fresh menu presenter for the chosen item, and copying an error message
 * is left entirely to the view.
 */
using System.Collections.Immutable;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.MyData.Contextual.SyncWork;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public class SyncWorkContentViewPresenter : PagePresenter<ISyncWorkContentView>, ISyncWorkContentViewPresenter
{
        private readonly ISyncWorkContentViewQuerist _querist;
        private readonly ISyncWorkContentViewMutator _mutator;
        /// <summary>
        /// These four are kept only to be handed to the SyncWorkItemContextualMenuPresenter built
        /// in OpenContextualMenu; the runner and action factory also go to the base class.
        /// </summary>
        private readonly IUIThreadRunner _runner;
        private readonly ITranslatedStringsResolver _translatedStringsResolver;
        private readonly IDialogViewer _dialogViewer;
        private readonly PresenterActionFactory _presenterActionFactory;

        public SyncWorkContentViewPresenter(
                ISyncWorkContentViewQuerist querist,
                ISyncWorkContentViewMutator mutator,
                IUIThreadRunner runner,
                ITranslatedStringsResolver translatedStringsResolver,
                IDialogViewer dialogViewer,
                PresenterActionFactory presenterActionFactory
        ) : base(runner, presenterActionFactory)
        {
                _querist = querist;
                _mutator = mutator;
                _runner = runner;
                _translatedStringsResolver = translatedStringsResolver;
                _dialogViewer = dialogViewer;
                _presenterActionFactory = presenterActionFactory;

                OnInitialize = CreateAction(Initialize);
                OnRetrySync = CreateAction<SyncWorkItem>(RetrySync);
                OnSkipWorkItem = CreateAction<SyncWorkItem>(SkipWorkItem);
                OnOpenContextualMenu = CreateAction<SyncWorkItem>(OpenContextualMenu);
                OnCopyErrorMessage = CreateAction<SyncWorkItem>(CopyErrorMessage);
        }

        public IPresenterAction OnInitialize { get; }
        public IPresenterAction<SyncWorkItem> OnRetrySync { get; }
        public IPresenterAction<SyncWorkItem> OnSkipWorkItem { get; }
        public IPresenterAction<SyncWorkItem> OnOpenContextualMenu { get; }
        public IPresenterAction<SyncWorkItem> OnCopyErrorMessage { get; }
        
        /// <summary>
        /// Each subscription here is undone in OnViewUnenrolled, so the two must stay in step.
        /// </summary>
        protected override void OnViewEnrolled()
        {
                _querist.WorkItemChanged += ReceiveSyncWorkItemStatusUpdate;
        }

        protected override void OnViewUnenrolled()
        {
                _querist.WorkItemChanged -= ReceiveSyncWorkItemStatusUpdate;
        }

        private async Task Initialize()
        {
                // The items and the app name are fetched one after the other, and both are in hand
                // before anything is posted.
                var syncWorkItems = await _querist.GetSyncWorkItems();
                var appTitle = await _querist.GetNameOfApp();
                // ToImmutableList gives the view a list that cannot change after it is posted.
                View.Post(view => view.Initialize(appTitle, syncWorkItems.ToImmutableList()));
        }

        private void RetrySync(SyncWorkItem item)
        {
                _mutator.RetrySync(item);
        }

        private void SkipWorkItem(SyncWorkItem item)
        {
                _mutator.SkipWorkItem(item);
        }

        /// <summary>
        /// Each event posts an update for just the one item it carries.
        /// </summary>
        private void ReceiveSyncWorkItemStatusUpdate(object? _, SyncWorkItem item)
        {
                View.Post(v => v.UpdateSyncWorkItemStatus(item));
        }

        private void OpenContextualMenu(SyncWorkItem item)
        {
                // A new menu presenter is built on every open, given this presenter, the chosen
                // item and the shared dependencies.
                var presenter = new SyncWorkItemContextualMenuPresenter(
                        this,
                        _translatedStringsResolver,
                        item,
                        _runner,
                        _dialogViewer,
                        _presenterActionFactory);
                View.Post(v => v.OpenContextualMenu(presenter));
        }

        /// <summary>
        /// Nothing is done here beyond handing the item to the view.
        /// </summary>
        private void CopyErrorMessage(SyncWorkItem itemWithError)
        {
                View.Post(v => v.CopyErrorMessage(itemWithError));
        }
}
