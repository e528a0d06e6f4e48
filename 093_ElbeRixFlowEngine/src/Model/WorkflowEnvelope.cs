/*
 * Pairs a workflow with its metadata and converts the pair to and from a packed form. Pack runs
 * each half through the shared packer with the same context, and the packed constructor unpacks
 * each half back in the same order.
 */
using System;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model
{
    public class WorkflowEnvelope : ICanBePacked, ITypeConvertable
    {
        public WorkflowEnvelope(Workflow workflow, WorkflowMetadata metadata)
        {
            // The public constructor rejects null for either part, but the unpacking constructor
            // below has no such check.
            Workflow = workflow ?? throw new ArgumentNullException("workflow");
            Metadata = metadata ?? throw new ArgumentNullException("metadata");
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
