/*
 * Declares the event-aggregator events for runtime changes, each with the payload it carries: a
 * manager's running-worker count, edited scaling settings, a cache clear keyed by a string, and a
 * worker's status change.
 */
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Events;

public class RunningWorkersChangedEvent: PubSubEvent<RunningWorkersChangedPayload>{ }

public class RunningWorkersChangedPayload
{
    public string WorkerManagerName { get; set; }
    public int NumRunningWorkers { get; set; }
}

public class ScalingSettingsChangedEvent : PubSubEvent<ServiceScalingSettings> { }

public class ScalingSettingsCacheClearedEvent : PubSubEvent<string> { }

public class WorkerStatusChangedEvent : PubSubEvent<WorkStatusChangedPayload> { }

public class WorkStatusChangedPayload
{
    public IWorker Worker { get; set; }
    public string Status { get; set; }
}
