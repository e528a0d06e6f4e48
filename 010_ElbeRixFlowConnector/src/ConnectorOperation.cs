/*
 * Base for connector operations that each hold a typed config which round-trips to XML.
 * FromOperationConfigXml reads XML through JsonToXElement and BcSerializer into a
 * ConnectorOperationConfig, which then builds its operation. ToOperationConfigXml serializes
 * OperationConfig back the same way, and subclasses answer the remaining abstract queries.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ElbeRix.BcJsonSerialization;
using ElbeRix.NoXamarinCommon.Serialization;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Flow.Connector
{
	public abstract class ConnectorOperation<T> : IConnectorOperation<T> where T : IConnectorOperationConfig
	{
		protected ConnectorOperation(T operationConfig)
		{
			OperationConfig = operationConfig;
		}

		public T OperationConfig { get; private set; }

		public IConnectorOperationConfig OperationConfigInterface => OperationConfig;

		/// <summary>
		/// A null element yields null instead of an exception, and the deserialized config's
		/// ToOperation override decides the concrete operation type.
		/// </summary>
		public static IConnectorOperation<IConnectorOperationConfig> FromOperationConfigXml(XElement operationConfigXml)
		{
			if (operationConfigXml == null) return null;

			var connectorOperationConfig = JsonToXElement.XElementToObject<ConnectorOperationConfig>(BcSerializer.Instance, operationConfigXml);
			return connectorOperationConfig.ToOperation();
		}

		public XElement ToOperationConfigXml()
		{
			return JsonToXElement.ObjectToXElement(BcSerializer.Instance, OperationConfig);
		}

		public abstract bool IsReversible();

		public abstract bool IsAcceptable();

		public abstract FlowConnectorOutputType GetOutputType();

		public abstract WorkflowVariable GetOutputVariable(string target);

		public abstract IEnumerable<WorkflowVariableReference> GetVariableReferences(WorkflowVariableCollection variableSpace);
	}
}
