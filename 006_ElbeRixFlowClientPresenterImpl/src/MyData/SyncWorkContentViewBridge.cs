/*
 * Shows the queued executions of one execution group, fixed by the execution id given at
 * construction, as sync work items, and lets the view retry or skip them. Every query fetches the
 * group again from the queued execution service. Conversion maps the status and builds the error
 * texts from an optional failure. Change events from the service are filtered to this group and
 * forwarded, and the bridge listens to the service only while its own event has subscribers.
 */
using Client.Core;
using Client.Core.Failures;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Impl.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Presenter.MyData;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.MyData;

public class SyncWorkContentViewBridge : ISyncWorkContentViewQuerist, ISyncWorkContentViewMutator
{
    private readonly IClientStateContainer _clientStateContainer;
    /// <summary>
    /// Identifies the group this bridge shows. Every converted item carries this id.
    /// </summary>
    private readonly ExecutionId _executionId;
    private readonly IQueuedExecutionService _queuedExecutionService;
    private readonly FailureMessageFactory _failureMessageFactory;

    /// <summary>
    /// Holds the view's handlers, which are kept apart from the service event so that only filtered
    /// and converted items reach them.
    /// </summary>
    private EventHandler<SyncWorkItem>? _onWorkItemChanged;
    /// <summary>
    /// Counts the view subscriptions so that the bridge attaches to the service exactly on the
    /// first subscription and detaches on the last.
    /// </summary>
    private int _subscriptionsCount;

    public SyncWorkContentViewBridge(
        IClientStateContainer clientStateContainer, 
        ExecutionId executionId,
        IQueuedExecutionService queuedExecutionService,
        FailureMessageFactory failureMessageFactory)
    {
        _clientStateContainer = clientStateContainer;
        _executionId = executionId;
        _queuedExecutionService = queuedExecutionService;
        _failureMessageFactory = failureMessageFactory;
    }

    /// <summary>
    /// When the group cannot be found, an empty array is returned instead.
    /// </summary>
    public async ValueTask<IEnumerable<SyncWorkItem>> GetSyncWorkItems()
    {
        return (await FetchAllWorkItems())
            .Select(x => x)
            .Otherwise(Array.Empty<SyncWorkItem>());
    }

    /// <summary>
    /// Returns an empty string when the group is missing. Otherwise it uses the app title from the
    /// client state when the app is found there, and falls back to the name stored on the group.
    /// </summary>
    public async ValueTask<string> GetNameOfApp()
    {
        if (!(await _queuedExecutionService.GetQueuedExecutionGroup(_executionId)).TryGetValue(out var group))
        {
            return "";
        }

        return _clientStateContainer.TryGetState()
            .Bind(x => x.FindApp(group.AppId))
            .TryGetValue(out var appInfo) 
            ? appInfo.app.Title 
            : group.FallbackAppName;
    }

    public void RetrySync(SyncWorkItem syncWorkItem)
    {
        _queuedExecutionService.RetryQueuedExecution(syncWorkItem.QueuedExecutionId, syncWorkItem.ExecutionId);
    }

    public void SkipWorkItem(SyncWorkItem syncWorkItem)
    {
        _queuedExecutionService.SkipQueuedExecution(syncWorkItem.QueuedExecutionId, syncWorkItem.ExecutionId);
    }

    public event EventHandler<SyncWorkItem>? WorkItemChanged
    {
        add
        {
            // Moving the count from 0 to 1 attaches to the service. Later subscribers only join
            // the local handler.
            if (Interlocked.Increment(ref _subscriptionsCount) == 1)
            {
                _queuedExecutionService.QueuedExecutionChanged += ConvertAndForwardEvent;
            }
            
            _onWorkItemChanged += value;
        }
        remove
        {
            _onWorkItemChanged -= value;

            // When the count falls from 2 to 1 the service link stays. Only the drop to 0 detaches
            // it.
            if (Interlocked.Decrement(ref _subscriptionsCount) == 0)
            {
                _queuedExecutionService.QueuedExecutionChanged -= ConvertAndForwardEvent;
            }
        }
    }

    /// <summary>
    /// Forwards queued executions that belong to this bridge's group, converted with this bridge's
    /// execution id.
    /// </summary>
    private async void ConvertAndForwardEvent(object? sender, QueuedExecution queuedExecution)
    {
        // The group is fetched again for every event. The event is dropped when the group is
        // missing or does not contain the changed execution's id.
        if (!(await _queuedExecutionService.GetQueuedExecutionGroup(_executionId)).TryGetValue(out var group)
            || !group.QueuedExecutions.Any(x => x.Id.Equals(queuedExecution.Id)))
        {
            return;
        }

        _onWorkItemChanged?.Invoke(this, Convert(queuedExecution));
    }

    private async ValueTask<IMaybe<IEnumerable<SyncWorkItem>>> FetchAllWorkItems()
    {
        return (await _queuedExecutionService.GetQueuedExecutionGroup(_executionId))
            .Select(x => x.QueuedExecutions.Select(Convert));
    }

    /// <summary>
    /// Every item takes this bridge's execution id, not one read from the queued execution.
    /// </summary>
    private SyncWorkItem Convert(QueuedExecution queuedExecution)
    {
        return new SyncWorkItem(
            queuedExecution.Id, 
            _executionId, 
            queuedExecution.Name, 
            ConvertStatus(queuedExecution.Status),
            ErrorTitleOf(queuedExecution),
            ErrorMessageOf(queuedExecution),
            ErrorDetailsOf(queuedExecution),
            queuedExecution.QueuedAt);
    }

    /// <summary>
    /// An empty title means the execution has no failure.
    /// </summary>
    private string ErrorTitleOf(QueuedExecution queuedExecution)
    {
        return queuedExecution.Failure is { } failure 
            ? _failureMessageFactory.CreateTitle(failure.OperationContext)
            : string.Empty;
    }
    
    /// <summary>
    /// The message is None when there is no failure, so the view can tell "no error" apart from an
    /// empty message.
    /// </summary>
    private IMaybe<string> ErrorMessageOf(QueuedExecution queuedExecution)
    {
        return queuedExecution.Failure is { } failure
            ? Actually.Yes(_failureMessageFactory.CreateBody(failure.FailureReason))
            : Actually.No<string>();
    }

    /// <summary>
    /// Empty both when there is no failure and when the failure has no details.
    /// </summary>
    private static string ErrorDetailsOf(QueuedExecution queuedExecution)
    {
        return queuedExecution.Failure?.Details ?? string.Empty;
    }
    
    /// <summary>
    /// Processing maps to InProgress and Processed to Completed. Any status not listed throws a
    /// ProgrammerSanityException, so each new queued execution status needs a case here.
    /// </summary>
    private static Presenter.MyData.SyncStatus ConvertStatus(QueuedExecutionStatus status)
    {
        return status switch
        {
            QueuedExecutionStatus.Pending => Presenter.MyData.SyncStatus.Pending,
            QueuedExecutionStatus.Processing => Presenter.MyData.SyncStatus.InProgress,
            QueuedExecutionStatus.Failed => Presenter.MyData.SyncStatus.Error,
            QueuedExecutionStatus.Skipped => Presenter.MyData.SyncStatus.Skipped,
            QueuedExecutionStatus.Processed => Presenter.MyData.SyncStatus.Completed,
            _ => throw new ProgrammerSanityException($"Unknown QueuedExecutionStatus: {status}"),
        };
    }
}
