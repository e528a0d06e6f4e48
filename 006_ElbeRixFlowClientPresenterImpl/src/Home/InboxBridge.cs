/*
 * Presents one inbox, identified by its transition reference, to the presenter layer: app details
 * come from client state, task lists from the inbox service, and status events are converted to
 * InboxState. The service subscription follows the event subscribers, starting with the first
 * handler and ending when the count returns to zero. UpdateToLatestVersion rewrites the reference,
 * changing which events are accepted and what later queries and refreshes ask for.
 */
using System.Collections.Immutable;
using Client.Core;
using Client.Core.Inbox;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home;

public class InboxBridge : IInboxQuerist, IInboxMutator, IInboxTaskUpdatesListener
{
    private InboxTransition _inboxTransition;
    private readonly IInboxService _inboxService;

    private readonly IApplicationStateReader _stateReader;
    private readonly IPreloadService _preloadService;

    private int _subscriberCount;

    private EventHandler<InboxState>? _onInboxStateUpdated;

    public InboxBridge(
        InboxTransition inboxTransition,
        IInboxService inboxService,
        IApplicationStateReader stateReader,
        IPreloadService preloadService)
    {
        _inboxTransition = inboxTransition;
        _inboxService = inboxService;
        _stateReader = stateReader;
        _preloadService = preloadService;
    }

    public event EventHandler<InboxState>? OnInboxStateUpdate
    {
        add
        {
            // Only the first subscriber makes the bridge subscribe to the service; the count
            // tracks add and remove calls, not distinct handlers.
            if (Interlocked.Increment(ref _subscriberCount) == 1)
                _inboxService.SubscribeToInboxTaskChanges(this);

            _onInboxStateUpdated += value;
        }
        remove
        {
            // When the last subscriber leaves, the bridge unsubscribes from the service before
            // detaching the handler.
            if (Interlocked.Decrement(ref _subscriberCount) == 0)
                _inboxService.UnsubscribeToInboxTaskChanges(this);

            _onInboxStateUpdated -= value;
        }
    }

    private InboxTask ToPresenterTaskFromTask(InboxTaskMetadata task, string color)
    {
        // The planned date is converted to local time, and the bridge itself is passed along with
        // the transition reference.
        return new InboxTask(
            _inboxTransition.Reference,
            task.Key,
            task.IsPriority,
            task.IsPaused,
            task.Title,
            task.Description,
            task.PlannedDate.LocalDateTime,
            color,
            false,
            this);
    }

    private IMaybe<ClientState> GetClientState()
    {
        return _stateReader.GetClientContainer().Select(c => c.GetState());
    }

    private IMaybe<App> FindApp()
    {
        // Yields nothing when there is no client container or the app is not in its state; the
        // getters below then return empty strings or false.
        return GetClientState().Bind(s => s.FindApp(_inboxTransition.Reference.AppId).Select(a => a.app));
    }

    public AppId Id()
    {
        return _inboxTransition.Reference.AppId;
    }

    public string Icon()
    {
        return FindApp().Select(x => x.Icon).Otherwise("");
    }

    public string Color()
    {
        return FindApp().SelectOrEmpty(x => x.Color);
    }

    public bool HasErrors()
    {
        return FindApp().Select(x => x.HasErrors).Otherwise(false);
    }

    public string Title()
    {
        return FindApp().Select(a => a.Title).Otherwise("");
    }

    public IMaybe<ApplicationPackageId> GetPackageId()
    {
        return GetClientState()
            .Bind(s => s.FindApp(_inboxTransition.Reference.AppId))
            .Select(a => a.package.Id);
    }

    public async ValueTask<bool> HasAnyExpiredData()
    {
        if (!FindApp().TryGetValue(out var app))
            return false;

        // Checks preload resources for the app's current version in client state, not the version
        // in the transition reference.
        return await _preloadService.IsAnyPreloadResourceExpiredForApp(
            new AppVersionReference(app.AppId, app.VersionId));
    }

    public async Task<InboxState> GetCurrentState()
    {
        var updateEvent = await _inboxService.GetCurrentInboxStatus(_inboxTransition.Reference);
        return ConvertToState(updateEvent);
    }

    public Task StartTransitionRefresh()
    {
        // Only the specific-version context keeps the refresh on that version; any other context
        // refreshes against the latest version on the device, and expired data is never ignored
        // here.
        var context = _inboxTransition.Context == InboxTransitionContext.InboxSpecificVersionOnDevice
            ? InboxTaskRefreshContext.SpecificVersion
            : InboxTaskRefreshContext.LatestVersionOnDevice;

        return _inboxService.RefreshInboxTasks(_inboxTransition.Reference, context, false);
    }

    public Task ManualRefreshInbox(bool ignoreExpiredIfAllowed)
    {
        return _inboxService.RefreshInboxTasks(_inboxTransition.Reference, InboxTaskRefreshContext.Manual,
            ignoreExpiredIfAllowed);
    }

    public Task<IMaybe<ExecutionId>> ExecutionIdOfStartedInboxTask(AppId appId, string key)
    {
        return _inboxService
            .GetExecutionIdForTask(appId, key);
    }

    public void OnInboxStatusUpdated(InboxStatusUpdateEvent updateEvent)
    {
        // Events for another reference, including another version of this app after
        // UpdateToLatestVersion, are dropped.
        if (updateEvent.InboxAppReference != _inboxTransition.Reference)
            return;

        var state = ConvertToState(updateEvent);

        _onInboxStateUpdated?.Invoke(this, state);
    }

    public void UpdateToLatestVersion()
    {
        if (GetClientState().Bind(x =>
                    x.FindApp(_inboxTransition.Reference.AppId).Select(c => c.app.VersionId))
                .TryGetValue(out var state))
        {
            _inboxTransition = _inboxTransition with
            {
                Reference = _inboxTransition.Reference with { AppVersion = state }
            };
        }
    }

    private InboxState ConvertToState(InboxStatusUpdateEvent updateEvent)
    {
        // Color is read once so every task in this state shares it.
        var color = Color();
        
        // Failed generation keeps the running tasks plus an error; in-progress reports generating
        // with no tasks; an update lists new tasks with paused ones first, since true sorts above
        // false in descending order; not-generated gives an empty list. Any other event type
        // throws.
        return updateEvent switch
        {
            TaskGenerationFailedEvent taskGenerationFailedEvent => new InboxState(
                taskGenerationFailedEvent.RunningTasks.Select(x => ToPresenterTaskFromTask(x, color)).ToList(), false,
                ToError(taskGenerationFailedEvent.Error).ToSome()),
            TasksGenerationInProgressEvent => new InboxState(Array.Empty<InboxTask>(), true, new None<InboxError>()),
            TasksUpdatedEvent tasksUpdatedEvent => new InboxState(
                tasksUpdatedEvent.NewTasks.Select(x => ToPresenterTaskFromTask(x, color)).OrderByDescending(x => x.IsPaused)
                    .ToList(), false,
                new None<InboxError>()),
            TasksNotGeneratedEvent => new InboxState(ImmutableList<InboxTask>.Empty, false, new None<InboxError>()),
            _ => throw new ArgumentOutOfRangeException(nameof(updateEvent))
        };
    }

    private static InboxError ToError(InboxTaskGenerationError error)
    {
        // Maps each generation error to the matching presenter error one to one; an unknown value
        // throws.
        return error switch
        {
            InboxTaskGenerationError.NoExpiredButCached => InboxError.NoExpiredButCached,
            InboxTaskGenerationError.NoExpiredAndNoCache => InboxError.NoExpiredAndNoCache,
            InboxTaskGenerationError.NoConnection => InboxError.NoConnection,
            InboxTaskGenerationError.FailedToGenerateTaskToExecute => InboxError.FailedToGenerateTaskToExecute,
            InboxTaskGenerationError.FailedToGenerateTaskToView => InboxError.FailedToGenerateTaskToView,
            _ => throw new ArgumentOutOfRangeException(nameof(error), error, null)
        };
    }
}
