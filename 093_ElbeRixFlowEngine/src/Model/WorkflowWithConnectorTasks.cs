/*
 * Pairs a workflow with its connector tasks so that both are packed into, and unpacked from, one
 * container. Each part goes through Packer or Unpacker with the shared packing context.
 */
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;


namespace ElbeRix.Flow.Engine.Model
{
    public class WorkflowWithConnectorTasks : ICanBePacked, ITypeConvertable
    {
        public WorkflowWithConnectorTasks(Workflow workflow, ConnectorTaskCollection connectorTasks)
        {
            // Both parts are required; a null for either throws before any property is set.
            Arg.ThrowIfNull(workflow, nameof(workflow));
            Arg.ThrowIfNull(connectorTasks, nameof(connectorTasks));

            Workflow = workflow;
            ConnectorTasks = connectorTasks;
        }

        /// <summary>
        /// The private setters mean the two parts are set only by the constructors.
        /// </summary>
        public Workflow Workflow { get; private set; }
        public ConnectorTaskCollection ConnectorTasks { get; private set; }

        public PackingContainer Pack(PackingContext packingContext) =>
            new PackedWorkflowWithConnectorTasks()
            {
                Workflow = Packer.Pack(Workflow, packingContext),
                ConnectorTasks = Packer.Pack(ConnectorTasks, packingContext)
            };


        public WorkflowWithConnectorTasks(PackedWorkflowWithConnectorTasks packed, PackingContext context)
        {
            Workflow = Unpacker.Unpack<Workflow>(packed.Workflow, context);
            ConnectorTasks = Unpacker.Unpack<ConnectorTaskCollection>(packed.ConnectorTasks, context);
        }
    }
}
