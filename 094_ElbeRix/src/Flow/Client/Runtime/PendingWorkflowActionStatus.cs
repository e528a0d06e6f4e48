namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// Status ordinals may be persisted, so add new members only at the end.
    /// </summary>
    public enum PendingWorkflowActionStatus
    {
		Waiting, // new instance
		Faulted, // execution error terminal
		Done // successful terminal
    }
    public enum PendingWorkflowActionPartStatus
    {
		Waiting, // new instance
		Error, // error terminal
		Done // successful terminal
    }
}
