/*
 * Watches when preload resources expire and tells the registered listeners once a resource has
 * expired. ScheduleNextCheck arms a one-shot timer. It fires one second past the service's next
 * expiration time. When it fires, CheckExpirations runs on the background runner, notifies the
 * listeners if anything expired and arms the timer again. Adding a listener arms the timer only
 * when no check is pending. A preload reference change that is not a deletion also triggers a
 * reschedule. The listener list and the pending-check flag are read and changed under a
 * single-slot semaphore.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Client.Core;
using Client.Glossary;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public sealed class PreloadExpirationCheckScheduler : IPreloadExpirationCheckScheduler, IDisposable
{  
    /// <summary>
    /// Upper bound for the timer's due time. Longer waits are clamped to this value, so the timer
    /// fires earlier than the expiration and the check schedules itself again.
    /// </summary>
    internal static readonly TimeSpan MaxSupportedTimerDueTime = TimeSpan.FromMilliseconds(uint.MaxValue - 1);
    private static readonly TimeSpan ExpirationCheckDelay = TimeSpan.FromSeconds(1);

    private readonly TimeProvider _timeProvider;
    private readonly IPreloadService _preloadService;
    private readonly IBackgroundTaskRunner _backgroundTaskRunner;

    private readonly ITimer _scheduledCheck;
    private readonly SemaphoreSlim _listenerLock = new(1);
    private readonly List<IPreloadExpirationCheckListener> _listeners = [];
    private bool _isNextCheckScheduled;
    
    public PreloadExpirationCheckScheduler(
        ICancellationStateQuerist cancellationStateQuerist,
        TimeProvider timeProvider,
        IPreloadService preloadService,
        IBackgroundTaskRunner backgroundTaskRunner)
    {
        _timeProvider = timeProvider;
        _preloadService = preloadService;
        _backgroundTaskRunner = backgroundTaskRunner;
        _preloadService.OnPreloadReferenceChanged += PreloadServiceOnOnPreloadReferenceChanged;

        var cancellationToken = cancellationStateQuerist.GetToken();

        // The timer is created with infinite due time and period, so it never fires until
        // UpdateScheduledCheck calls Change. The token is taken once here and passed to every
        // check.
        _scheduledCheck = _timeProvider.CreateTimer(_ =>
        {
            backgroundTaskRunner.FireAndForget(() => CheckExpirations(cancellationToken));
        }, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    }

    public async Task AddListener(IPreloadExpirationCheckListener listener)
    {
        await _listenerLock.WaitAsync();
        try
        {
            _listeners.Add(listener);
            // Arms the timer only when no check is pending, so adding more listeners does not push
            // back a check that is already scheduled.
            if (!_isNextCheckScheduled)
                await ScheduleNextCheck();
        }
        finally
        {
            _listenerLock.Release();
        }
    }

    public async Task RemoveListener(IPreloadExpirationCheckListener listener)
    {
        await _listenerLock.WaitAsync();
        try
        {
            _listeners.Remove(listener);
        }
        finally
        {
            _listenerLock.Release();
        }
    }

    public async Task ScheduleNextCheck()
    {
        // With no upcoming expiration there is nothing to wait for, so the timer is not changed
        // and the flag is cleared.
        if (!(await _preloadService.GetNextExpirationTime()).TryGetValue(out var nextExpirationTime))
        {
            _isNextCheckScheduled = false;
            return;
        }
        
        var timeUnitilExpirated = nextExpirationTime - _timeProvider.GetLocalNow();
        // If the expiration is already past, listeners are notified right away and the next check
        // runs in one second. Otherwise the wait is the remaining time plus one second; for
        // example, 10 s left gives an 11 s due time.
        if (timeUnitilExpirated < TimeSpan.Zero)
        {
            await NotifyListenersThatResourceHasExpired();
            UpdateScheduledCheck(ExpirationCheckDelay);
        }
        else
        {
            UpdateScheduledCheck(timeUnitilExpirated + ExpirationCheckDelay);
        }
    }

    private async Task CheckExpirations(CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested) return;

        // Because the token is passed here, a cancellation during the wait throws instead of
        // taking the lock.
        await _listenerLock.WaitAsync(cancellationToken);
        
        try
        {
            // With no listeners, it clears the flag so the next AddListener schedules again.
            // Otherwise it reports any expiry and always schedules the next check.
            if (_listeners.Count < 1)
            {
                _isNextCheckScheduled = false;
                return;
            }

            if (await _preloadService.HasAnyPreloadResourceExpired())
                await NotifyListenersThatResourceHasExpired();
            await ScheduleNextCheck();
        }
        finally
        {
            _listenerLock.Release();
        }
    }

    private void UpdateScheduledCheck(TimeSpan timeUntilNextCheck)
    {
        if (timeUntilNextCheck > MaxSupportedTimerDueTime) timeUntilNextCheck = MaxSupportedTimerDueTime;
            
        // No period is set, so each firing happens once and must be armed again by the next
        // ScheduleNextCheck.
        _scheduledCheck.Change(timeUntilNextCheck, Timeout.InfiniteTimeSpan);
        _isNextCheckScheduled = true;
    }

    private async Task NotifyListenersThatResourceHasExpired()
    {
        foreach (var preloadExpirationCheckListener in _listeners)
            await preloadExpirationCheckListener.OnResourceExpired();
    }
    
    private void PreloadServiceOnOnPreloadReferenceChanged(object? sender, (PreloadReference PreloadReference, bool IsDeleted) e)
    {
        // Deleted references are ignored. Any other change recomputes the schedule in the
        // background.
        if (e.IsDeleted == false) _backgroundTaskRunner.FireAndForget(ScheduleNextCheck);
    }

    public void Dispose()
    {
        _listenerLock.Dispose();
        _scheduledCheck.Dispose();
        _preloadService.OnPreloadReferenceChanged -= PreloadServiceOnOnPreloadReferenceChanged;
    }
}
