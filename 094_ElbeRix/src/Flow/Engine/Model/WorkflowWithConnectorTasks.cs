#if !WINRT
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	/// <summary>
	/// Does not inherit from Executable and does not have
	/// a version or identity. It does not make sense.
	/// </summary>
	public class WorkflowWithConnectorTasks : ICanBePacked
	{
		public WorkflowWithConnectorTasks(Workflow workflow, ConnectorTaskCollection connectorTasks)
		{
			Arg.ThrowIfNull(workflow, "workflow");
			Arg.ThrowIfNull(connectorTasks, "connectorTasks");
			Workflow = workflow;
			ConnectorTasks = connectorTasks;
		}

		public Workflow Workflow { get; private set; }

		public ConnectorTaskCollection ConnectorTasks { get; private set; }

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedWorkflowWithConnectorTasks
			       	{
			       		Workflow = Packer.Pack(Workflow, packingContext),
			       		ConnectorTasks = Packer.Pack(ConnectorTasks, packingContext)
			       	};
		}

		public WorkflowWithConnectorTasks(PackedWorkflowWithConnectorTasks packed, PackingContext context)
		{
			Workflow = packed.Workflow.Unpack<Workflow>(context);
			ConnectorTasks = packed.ConnectorTasks.Unpack<ConnectorTaskCollection>(context);
		}
	}
}
#endif
