namespace ElbeRix.Connector.Contracts
{
	/// <summary>
	/// Adds no members; comparing two instances through Contract.Equals throws
	/// NotImplementedException.
	/// </summary>
	public class ExceptionContract : Contract
	{
	}
}
