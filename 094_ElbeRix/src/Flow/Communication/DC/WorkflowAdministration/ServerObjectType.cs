namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
	/// <summary>
	/// Defines the server object types
	/// </summary>
	public enum ServerObjectType
	{
		/// <summary>
		/// Kinds of versioned objects on the server.
		/// </summary>
		User,
		Machine,
		Fragment
	}
}
