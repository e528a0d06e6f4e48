/*
 * Turns queued execution groups into a view list for the UI and forwards group changes in the same
 * view form. GetCategorizedSyncWorkGroupInfo streams groups newest first and inserts a date
 * heading before the first group of each new day. Convert builds each group's view info from the
 * current client state and the group's executions, and CalculateGroupStatus reduces those
 * execution statuses to one group status. The change event hooks the service only while it has
 * listeners, tracked by a counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Client.Core;
using ElbeRix.Flow.Client.Presenter.MyData;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.MyData
{
    public class SyncWorkViewBridge : ISyncWorkViewQuerist
    {
        private readonly IClientStateContainer _clientStateContainer;
        private readonly IQueuedExecutionService _queuedExecutionService;

        private EventHandler<SyncWorkGroupInfo>? _onWorkItemGroupChanged;
        private int _subscriptionsCount;

        public SyncWorkViewBridge(IClientStateContainer clientStateContainer, IQueuedExecutionService queuedExecutionService)
        {
            _clientStateContainer = clientStateContainer;
            _queuedExecutionService = queuedExecutionService;
        }

        public async IAsyncEnumerable<IEither<SyncWorkCategory, SyncWorkGroupInfo>> GetCategorizedSyncWorkGroupInfo()
        {
            // Groups are ordered by the QueuedAt of their first execution, so every group needs at
            // least one execution at index 0.
            var categorizedWorkGroups = _queuedExecutionService.GetAllQueuedExecutionGroups()
                .OrderByDescending(x => x.QueuedExecutions[0].QueuedAt);

            // Starts at the latest representable date, so the first group opens a heading unless
            // it was queued on that very day.
            var currentCategory = DateTimeOffset.MaxValue.Date;
            await foreach (var group in categorizedWorkGroups)
            {
                var queuedAtDate = group.QueuedExecutions[0].QueuedAt.Date;

                // Yeah, it's a little awkward, but our choices are an Either<Category,SyncWithGroup> or an enumerable struct with two properties - this
                // is at least a more generic interface
                if (queuedAtDate < currentCategory)
                {
                    currentCategory = queuedAtDate;

                    var category = new SyncWorkCategory(currentCategory);
                    yield return new Either<SyncWorkCategory, SyncWorkGroupInfo>(category);
                }

                yield return new Either<SyncWorkCategory, SyncWorkGroupInfo>(Convert(group));
            }
        }

        public event EventHandler<SyncWorkGroupInfo> WorkItemGroupChanged
        {
            add
            {
                if (Interlocked.Increment(ref _subscriptionsCount) == 1)
                {
                    _queuedExecutionService.QueuedExecutionGroupChanged += ConvertAndForwardEvent;
                }

                _onWorkItemGroupChanged += value;
            }
            remove
            {
                _onWorkItemGroupChanged -= value;

                if (Interlocked.Decrement(ref _subscriptionsCount) == 0)
                {
                    _queuedExecutionService.QueuedExecutionGroupChanged -= ConvertAndForwardEvent;
                }
            }
        }

        // We'll want to notify our listeners (the UI) whenever our view "model" is changed, and our original model is not the same as our view model
        private void ConvertAndForwardEvent(object? sender, QueuedExecutionGroup queuedExecutionGroup)
        {
            _onWorkItemGroupChanged?.Invoke(this, Convert(queuedExecutionGroup));
        }

        private SyncWorkGroupInfo Convert(QueuedExecutionGroup queuedExecutionGroup)
        {
            // Uses the app title from the current client state. If no state is available, or the
            // group's AppId is not among its apps, the group's FallbackAppName is shown.
            var appName = _clientStateContainer.TryGetState()
                .Select(x =>
                {
                    if (!x.Apps.TryGetValue(queuedExecutionGroup.AppId, out var app))
                        return Maybe.None<string>();

                    return Maybe.Some(app.Item2.Title);
                })
                .Flatten()
                .Otherwise(queuedExecutionGroup.FallbackAppName);

            var queuedExecutions = queuedExecutionGroup.QueuedExecutions;

            // The progress text counts completed executions against all of them, so 3 completed
            // out of 5 gives "3/5".
            var itemsResolved = queuedExecutions.Count(x => x.Status == QueuedExecutionStatus.Completed);
            var status = CalculateGroupStatus(queuedExecutionGroup);

            return new SyncWorkGroupInfo(queuedExecutionGroup.ExecutionId,
                appName, status, queuedExecutions[0].QueuedAt, $"{itemsResolved}/{queuedExecutions.Count}");
        }

        private static SyncStatus CalculateGroupStatus(QueuedExecutionGroup queuedExecutionGroup)
        {
            var statuses = queuedExecutionGroup.QueuedExecutions.Select(x => x.Status);
            var isAwaitingTransmission = false;
            // The first Failed, Transmitting or Cancelled execution in list order decides the
            // result, so [Transmitting, Failed] gives Transmitting.
            foreach (var status in statuses)
            {
                switch (status)
                {
                    case QueuedExecutionStatus.Failed:
                        return SyncStatus.Failed;
                    // If any item failed, then the entire group was failed
                    case QueuedExecutionStatus.Transmitting:
                        return SyncStatus.Transmitting;
                    // If anything is transmitting, then at least the group is transmitting
                    case QueuedExecutionStatus.Cancelled:
                        return SyncStatus.Cancelled;
                    // No items in this group have failed, but this group is at least cancelled.
                    case QueuedExecutionStatus.AwaitingTransmission:
                        isAwaitingTransmission = true;
                        break;
                }
            }

            // Reached only when no execution matched an early return. Executions that are only
            // Completed, or an empty group, give Completed; any AwaitingTransmission, as in
            // [Completed, AwaitingTransmission], gives Pending.
            if (!isAwaitingTransmission)
            {
                return SyncStatus.Completed;
            }

            return SyncStatus.Pending;
        }
    }
}
