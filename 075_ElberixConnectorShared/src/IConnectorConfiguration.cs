namespace Elberix.Connector.Shared
{
	/// <summary>
	/// A connector's configuration, as the connection factories and editors take it.
	/// </summary>
	public interface IConnectorConfiguration
	{
	}
}
