namespace ElbeRix.Flow.Client.Core.ViewModels.Execution
{
    /// <summary>Where a step of an execution stands: running, waiting for a deferred task, done or failed.</summary>
    public enum StepStatus
    {
        None,
        Running,
        Deferred,
        Fullfilled,
        Completed,
        Faulted
    }
}
