/*
 * Abstract serializable config whose subclasses each build their matching operation in
 * ToOperation, with JSON handled by BcJsonConverter.
 */
using Newtonsoft.Json;
using ElbeRix.BcJsonSerialization;

namespace ElbeRix.Flow.Connector
{
	[JsonConverter(typeof (BcJsonConverter<ConnectorOperationConfig>))]
	public abstract class ConnectorOperationConfig : BcObject, IConnectorOperationConfig
	{
		public abstract IConnectorOperation<IConnectorOperationConfig> ToOperation();
	}
}
