/*
 * Pairs a packed workflow with its packed connector tasks as two nested containers.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
	public class PackedWorkflowWithConnectorTasks : PackingContainer
	{
		public PackingContainer Workflow { get; set; }
		public PackingContainer ConnectorTasks { get; set; }
	}
}
