/*
 * Starts, replaces and ends the client session, and keeps the queued-execution scheduler in step
 * with it. SwitchState first tears down any existing session through RemoveState. It then tries to
 * add an edge URL to the incoming session, stores it, reports it to telemetry and re-queues
 * unfinished work. RemoveState stops the scheduler before cleanup and clearing, so no queued run
 * starts against state that is being removed. On app start, an already logged-in session is
 * reported to telemetry again and its unfinished work is rescheduled.
 */
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Settings;
using Client.Core;
using Client.Core.Network.Edge;
using Client.Core.Session;
using Client.Core.Telemetry;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class SessionStateSwitcher : ISessionStateSwitcher, IApplicationStartedListener
{
    private readonly IApplicationStateReader _reader;
    private readonly IApplicationStateWriter _writer;
    private readonly ICleanupService _cleanupService;
    private readonly IQueuedExecutionStorageManager _queuedExecutionStorageManager;
    private readonly IQueuedExecutionScheduler _queuedExecutionScheduler;
    private readonly ISettingsStore _settingsStore;
    private readonly ISettingsKeyCollection _keys;
    private readonly ISessionTelemetryHandler _telemetry;
    private readonly IAdditionalEnvironmentInformationService _additionalEnvironmentInformationService;

    public SessionStateSwitcher(
        IApplicationStateReader reader,
        IApplicationStateWriter writer,
        ICleanupService cleanupService,
        IQueuedExecutionStorageManager queuedExecutionStorageManager,
        IQueuedExecutionScheduler queuedExecutionScheduler,
        ISettingsStore settingsStore,
        ISettingsKeyCollection keys,
        ISessionTelemetryHandler telemetry,
        IAdditionalEnvironmentInformationService additionalEnvironmentInformationService)
    {
        _reader = reader;
        _writer = writer;
        _cleanupService = cleanupService;
        _queuedExecutionStorageManager = queuedExecutionStorageManager;
        _queuedExecutionScheduler = queuedExecutionScheduler;
        _settingsStore = settingsStore;
        _keys = keys;
        _telemetry = telemetry;
        _additionalEnvironmentInformationService = additionalEnvironmentInformationService;
    }

    /// <summary>
    /// Scheduling is switched off and its queue emptied before Clean and Clear run, and telemetry
    /// hears of the end only after both awaits finish.
    /// </summary>
    public async System.Threading.Tasks.Task RemoveState()
    {
        StopQueuedExecutions();
        await _cleanupService.Clean();
        await _writer.Clear();
        _telemetry.OnSessionEnded();
    }

    public async System.Threading.Tasks.Task SwitchState(SessionState sessionState)
    {
        // An existing session is fully removed first, so work and cleanup from the old session do
        // not carry into the new one.
        if (_reader.GetSessionStateReader().IsSome())
        {
            await RemoveState();
        }

        // A null result means no edge URL was found, and the session is stored as passed in.
        var resolvedSession = await TryResolveEdgeUrlForSession(sessionState);
        if (resolvedSession != null)
        {
            sessionState = resolvedSession;
        }

        await _writer.PutSession(sessionState);
        _telemetry.OnSessionStarted(sessionState);

        // Runs after PutSession, so the scheduler only restarts once the new session is stored.
        await ScheduleAllRemainingQueuedExecutions();

        // The diagnostic setting follows the session, so it is set to the result of IsDev on every
        // switch.
        _settingsStore.PutBool(_keys.DiagnosticEnabledKey, sessionState.IsDev());
    }

    /// <summary>
    /// Uses only the two-branch match to decide whether the client is logged in. Telemetry is
    /// reported only when a session state can actually be read.
    /// </summary>
    public void OnAppStarted()
    {
        var isLoggedIn = _reader.MatchClientState(
            () => false,
            _ => true);

        if (!isLoggedIn)
        {
            return;
        }

        if (_reader.ReadSessionState().TryGetValue(out var sessionState))
        {
            _telemetry.OnSessionStarted(sessionState);
        }

        // Not awaited, so OnAppStarted returns while the groups are still being read and queued.
        ScheduleAllRemainingQueuedExecutions();
    }
    
    /// <summary>
    /// Re-enables queued runs and hands the scheduler every group that still has work, oldest
    /// first.
    /// </summary>
    private async System.Threading.Tasks.Task ScheduleAllRemainingQueuedExecutions()
    {
        // A group is kept if any of its executions is neither Succeeded nor Failed. Empty groups
        // are dropped because All is true for them, so QueuedExecutions[0] in the ordering always
        // exists. Groups are sorted by the QueuedAt of their first execution.
        var queuedGroups = await _queuedExecutionStorageManager
            .GetAllQueuedExecutionGroups()
            .Where(group => !group.QueuedExecutions.All(x => x.Status == QueuedExecutionStatus.Succeeded || x.Status == QueuedExecutionStatus.Failed))
            .OrderBy(x => x.QueuedExecutions[0].QueuedAt)
            .ToListAsync();

        // Starts are allowed again before any group is queued, which undoes the false set in
        // StopQueuedExecutions.
        _queuedExecutionScheduler.SetCanStartQueuedRuns(true);

        foreach (var queuedExecution in queuedGroups)
        {
            _queuedExecutionScheduler.QueueExecutionGroup(queuedExecution.ExecutionId);
        }
    }

    private void StopQueuedExecutions()
    {
        _queuedExecutionScheduler.SetCanStartQueuedRuns(false);
        _queuedExecutionScheduler.ClearQueue();
    }
    
    /// <summary>
    /// Asks the environment service for an edge URL using the installation, organization,
    /// environment and access token of the session.
    /// </summary>
    private async System.Threading.Tasks.Task<SessionState?> TryResolveEdgeUrlForSession(SessionState sessionState)
    {
        var edgeUrl = await _additionalEnvironmentInformationService.ResolveEdgeUrl(
            sessionState.TokenState.Installation,
            sessionState.CustomerEnvironment.Organization,
            sessionState.CustomerEnvironment.Environment,
            sessionState.TokenState.AccessToken,
            default);

        if (edgeUrl == null)
        {
            return null;
        }

        // Returns a copy in which only CustomerEnvironment.EdgeUrl is replaced, and the incoming
        // record is left as it was.
        return sessionState with
        {
            CustomerEnvironment = sessionState.CustomerEnvironment with
            {
                EdgeUrl = edgeUrl.Value
            }
        };
    }
}
