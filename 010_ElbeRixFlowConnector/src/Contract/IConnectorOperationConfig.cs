namespace ElbeRix.Flow.Connector
{
	/// <summary>
	/// The stored configuration of a connector operation (see ConnectorOperationConfig).
	/// </summary>
	public interface IConnectorOperationConfig
	{
	}
}
