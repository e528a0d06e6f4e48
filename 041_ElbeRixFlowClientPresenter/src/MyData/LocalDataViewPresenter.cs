/*
 * Presents the apps that have local data resources: it loads them on initialize, starts downloads
 * for all of them on request, and posts a transition to an app's content view on click. While a
 * view is enrolled it listens for preload reference changes and expiration checks. Change events
 * are collected in a pending set under a lock, and a single flush loop drains them in batches,
 * maps each reference to the app versions it touches, reloads those apps and posts the updates. An
 * expiration callback reloads the whole list instead.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public class LocalDataViewPresenter : PagePresenter<ILocalDataView>, ILocalDataViewPresenter,
        IPreloadExpirationCheckListener
{
        private readonly ILocalDataViewQuerist _querist;
        private readonly IPreloadReferenceChangeListener _preloadReferenceChangeListener;
        private readonly IPreloadExpirationCheckScheduler  _preloadExpirationCheckScheduler;
        private readonly ILocalDataViewMutator _mutator;

        /// <summary>
        /// Guards both _pendingReferences and _isFlushingPendingUpdates; the flag is true while one
        /// flush loop owns the draining, so they must be read and written together.
        /// </summary>
        private readonly Lock _pendingUpdatesLock = new();
        /// <summary>
        /// A set, so a reference that changes several times before the next take is processed only
        /// once.
        /// </summary>
        private readonly HashSet<PreloadReference> _pendingReferences = [];
        private bool _isFlushingPendingUpdates;

        public LocalDataViewPresenter(
                ILocalDataViewQuerist querist,
                ILocalDataViewMutator mutator,
                IUIThreadRunner runner,
                IPreloadReferenceChangeListener preloadReferenceChangeListener,
                IPreloadExpirationCheckScheduler preloadExpirationCheckScheduler,
                PresenterActionFactory presenterActionFactory
        ) : base(runner, presenterActionFactory)
        {
                _querist = querist;
                _preloadReferenceChangeListener = preloadReferenceChangeListener;
                _preloadExpirationCheckScheduler = preloadExpirationCheckScheduler;
                _mutator = mutator;
                
                OnInitialize = CreateAction(Initialize);
                OnAppClicked = CreateAction<AppId>(ShowLocalDataResourcesForApp);
                OnStartDownloadingLocalDataResources = CreateAction(StartDownloadingAllLocalDataResources);
        }

        public IPresenterAction OnInitialize { get;  }
        public IPresenterAction OnStartDownloadingLocalDataResources { get; }
        public IPresenterAction<AppId> OnAppClicked { get; }
        
        /// <summary>
        /// Each subscription here is undone in OnViewUnenrolled, so the two methods must stay in
        /// step.
        /// </summary>
        protected override void OnViewEnrolled()
        {
                _preloadReferenceChangeListener.OnPreloadReferenceChanged += ReceiveLocalDataResourceStatusUpdate;
                _preloadExpirationCheckScheduler.AddListener(this);
        }

        protected override void OnViewUnenrolled()
        {
                _preloadReferenceChangeListener.OnPreloadReferenceChanged -= ReceiveLocalDataResourceStatusUpdate;
                _preloadExpirationCheckScheduler.RemoveListener(this);
        }
        
        private async Task Initialize()
        {
                // The async sequence is drained into a list first, so the view receives the full
                // set in one post.
                var apps = await _querist.GetApplicationsWithLocalDataResources().ToListAsync();
                View.Post(view => view.Initialize(apps));
        }
        
        private async Task StartDownloadingAllLocalDataResources()
        {
                // Queried again at click time, so the downloads cover the apps as they are now,
                // not as they were at initialize.
                var apps = await _querist.GetApplicationsWithLocalDataResources().ToListAsync();
                _mutator.StartDownloadLocalDataResourcesForApps(apps);
        }

        private void ShowLocalDataResourcesForApp(AppId appId)
        {
                View.Post(view => view.TransitionToLocalDataContentView(appId));
        }
        
        /// <summary>
        /// Event handler, hence async void; the second tuple element is ignored. If a flush is
        /// already running, the reference is only added and the running loop picks it up on its
        /// next take. Otherwise this call becomes the flusher. Example: three events arrive while
        /// batch A is being updated; all three land in the set and the next take returns them as
        /// one batch.
        /// </summary>
        private async void ReceiveLocalDataResourceStatusUpdate(
                object? sender, 
                (PreloadReference reference, bool _) eventArgs
        )
        {
                lock (_pendingUpdatesLock)
                {
                        _pendingReferences.Add(eventArgs.reference);
                        if (_isFlushingPendingUpdates) return;
                        _isFlushingPendingUpdates = true;
                }

                await FlushPendingUpdates();
        }

        /// <summary>
        /// Repeats take-and-update until the set is empty. If UpdateItems throws, the batch being
        /// processed is merged back and the flag cleared, and the exception goes no further.
        /// </summary>
        private async Task FlushPendingUpdates()
        {
                PreloadReference[] references = [];
                try
                {
                        while (TryTakePendingReferences(out references)) await UpdateItems(references);
                }
                catch
                {
                        lock (_pendingUpdatesLock)
                        {
                                _pendingReferences.UnionWith(references);
                                _isFlushingPendingUpdates = false;
                        }
                        // Taken references are back in the pending set and are retried on the next change.
                }
        }

        /// <summary>
        /// The flag is cleared in the same lock as the empty check, so an event arriving just after
        /// sees it false and starts its own flush instead of leaving its reference stranded.
        /// </summary>
        private bool TryTakePendingReferences(out PreloadReference[] references)
        {
                lock (_pendingUpdatesLock)
                {
                        if (_pendingReferences.Count == 0)
                        {
                                _isFlushingPendingUpdates = false;
                                references = [];
                                return false;
                        }

                        // Copies the set before clearing it, so events can keep adding while this
                        // batch is being updated.
                        references = [.. _pendingReferences];
                        _pendingReferences.Clear();
                        return true;
                }
        }

        /// <summary>
        /// First collects the distinct app versions behind all references, then looks each one up
        /// once. Example: r1 maps to {v1, v2} and r2 to {v2}, giving {v1, v2} and two lookups.
        /// Versions whose lookup yields no value are skipped, and if none remain nothing is posted.
        /// </summary>
        private async Task UpdateItems(IReadOnlyList<PreloadReference> references)
        {
                var appVersionReferences = new HashSet<AppVersionReference>();
                foreach (var reference in references)
                        appVersionReferences.UnionWith(await _querist.GetAppsByPreloadReference(reference));

                var apps = new List<AppWithLocalData>();
                foreach (var appVersionReference in appVersionReferences)
                        if ((await _querist.GetApplicationWithLocalDataResources(appVersionReference))
                                        .TryGetValue(out var app))
                                apps.Add(app);

                if (apps.Count == 0) return;

                // A single post carries the whole batch to the view.
                View.Post(view =>
                {
                        foreach (var app in apps) view.UpdateItem(app);
                });
        }

        /// <summary>
        /// Called by the expiration check scheduler; it reloads every app and replaces the view's
        /// items in one call rather than per item.
        /// </summary>
        public async Task OnResourceExpired()
        {
                var apps = await _querist.GetApplicationsWithLocalDataResources().ToListAsync();
                View.Post(view => view.UpdateItems(apps));
        }
}
