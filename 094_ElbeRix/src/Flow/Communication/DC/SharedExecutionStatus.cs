namespace ElbeRix.Flow.Communication.DC
{
	/// <summary>
	/// Identifies the status of the execution record.
	/// </summary>
	public enum SharedExecutionStatus
	{
		/// <summary>
		/// The lifecycle of an execution record on the server.
		/// </summary>
		Available,
		Ongoing,
		Completed,
		PartCompleted,
		Done
	}
}
