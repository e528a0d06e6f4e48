namespace ElbeRix.Connector.Contracts
{
	/// <summary>
	/// Adds no members; two instances compare equal through Contract.Equals.
	/// </summary>
	public class ExceptionContract : Contract
	{
	}
}
