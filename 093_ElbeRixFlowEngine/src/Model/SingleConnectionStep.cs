/*
 * Base for workflow steps that have at most one outgoing connection. AllConnections yields that
 * connection or nothing, and Disconnect clears it only when it is given that same connection.
 * During unpacking the connection is rebuilt from the target step's identity inside an action
 * handed to context.Queue, where the workflow is taken from the context when the action runs.
 * Packing records only the target identity as text.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	public abstract class SingleConnectionStep : WorkflowStep
	{
		protected SingleConnectionStep(Workflow workflow, IEnumerable<DataNode> dataSources)
			: base(workflow, dataSources)
		{ }

		protected SingleConnectionStep(Workflow workflow, Guid identity, IEnumerable<DataNode> dataSources)
			: base(identity, null, workflow, dataSources)
		{ }

		public Connection Connection { get; set; }

		public override IEnumerable<Connection> AllConnections
		{
			get 
			{
				// A step without a connection yields an empty sequence.
				if (Connection != null) 
					yield return Connection;
			}
		}

		public override void Disconnect(Connection connection)
		{
			// Any other connection throws, so callers must pass the one this step holds.
			if(connection == Connection)
			{
				Connection = null;
				return;
			}
			throw new ProgrammerSanityException("Unknown connection");
		}

		public SingleConnectionStep(PackedSingleConnectionStep packed, PackingContext context)
			: base(packed.Parent, context)
		{
			// Nothing is queued when the packed connection or its value is null, and Connection
			// then stays null.
			if (packed.Connection != null && packed.Connection.Value != null) {
				context.Queue(() => {
					Connection = new Connection(context.Peek<Workflow>().FindWorkflowStep(Guid.Parse(packed.Connection)));
				});
			}
		}

		protected PackedSingleConnectionStep PackSingleConnectionStep(PackingContext context)
		{
			return new PackedSingleConnectionStep()
			{
				Connection = Connection?.Target.Identity.ToString()
			}.WithParent(PackWorkflowStep(context));
		}

		protected SingleConnectionStep(SingleConnectionStepContainer container, PackingContext context)
			: base(container.Parent, context)
		{
			// As in the packed constructor, the lookup is queued and Guid.Parse throws on identity
			// text that is not a valid GUID.
			if (container.ConnectionTargetIdentity != null)
			{
				context.Queue(() => {
					Connection = new Connection(context.Peek<Workflow>().FindWorkflowStep(Guid.Parse(container.ConnectionTargetIdentity)));
				});
			}
		}
	}
}
