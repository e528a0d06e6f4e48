/*
 * Defines the contract that connector operations implement and the output shapes they can report.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Flow.Connector
{
	public enum FlowConnectorOutputType
	{
		None,
		Simple,
		Record,
		Table
	}

	/// <summary>
	/// T is covariant and no member uses it, so an operation over a specific config type can be
	/// held as one over IConnectorOperationConfig.
	/// </summary>
	public interface IConnectorOperation<out T>
	{
		IConnectorOperationConfig OperationConfigInterface { get; }

		bool IsReversible();

		bool IsAcceptable();

		FlowConnectorOutputType GetOutputType();

		WorkflowVariable GetOutputVariable(string target);

		IEnumerable<WorkflowVariableReference> GetVariableReferences(WorkflowVariableCollection variableSpace);

		XElement ToOperationConfigXml();
	}
}
