namespace ElbeRix.Flow.Connector.TaskAuthorization
{
	/// <summary>
	/// Credentials handed to a task at execution for one of its authorization requirements
	/// (BasicAuthorization, ApiKeyAuthorization).
	/// </summary>
	public interface ITaskAuthorization
	{
	}

	/// <summary>
	/// The authorization a task asks for: its definitions and how they combine.
	/// </summary>
	public interface IAuthorizationRequirements
	{
		AuthorizationRequirementsMode Mode { get; }

		System.Collections.Generic.IEnumerable<IAuthorizationDefinition> Requirements { get; }
	}

	/// <summary>
	/// The authorization settings a task's requirements may depend on.
	/// </summary>
	public interface IAuthorizationConfiguration
	{
	}

	/// <summary>
	/// Additive: every requirement applies.
	/// </summary>
	public enum AuthorizationRequirementsMode
	{
		Additive
	}
}
