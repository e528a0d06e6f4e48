#if !WINRT
using System;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.Packed;

namespace ElbeRix.Flow.Engine.Model
{
	/// <summary>
	/// Does not inherit from Executable and does not have
	/// a version or identity. It does not make sense.
	/// </summary>
	public class WorkflowEnvelope : ICanBePacked
	{
		public WorkflowEnvelope(Workflow workflow, WorkflowMetadata metadata)
		{
			if (workflow == null)
				throw new ArgumentNullException("workflow");
			if (metadata == null)
				throw new ArgumentNullException("metadata");

			Workflow = workflow;
			Metadata = metadata;
		}

		public Workflow Workflow { get; private set; }

		public WorkflowMetadata Metadata { get; private set; }

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedWorkflowEnvelope
			       	{
			       		Workflow = Packer.Pack(Workflow, packingContext),
			       		Metadata = Packer.Pack(Metadata, packingContext)
			       	};
		}

		public WorkflowEnvelope(PackedWorkflowEnvelope packed, PackingContext context)
		{
			Workflow = packed.Workflow.Unpack<Workflow>(context);
			Metadata = packed.Metadata.Unpack<WorkflowMetadata>(context);
		}
	}
}
#endif
