namespace Elberix.Connector.Shared
{
	/// <summary>
	/// What a connector reads from an execution request to run it: at least the Flow user it runs for.
	/// </summary>
	public interface IRuntimeConfiguration
	{
		string FlowUserId { get; }
	}
}
