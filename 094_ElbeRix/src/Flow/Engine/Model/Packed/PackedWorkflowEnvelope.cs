/*
 * Wraps a workflow container together with a metadata container. Both are bare PackingContainer
 * references that start null and are stored as given.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedWorkflowEnvelope : PackingContainer
    {
        /// <summary>
        /// Workflow is not typed as PackedWorkflow, so any packed container can be placed here.
        /// </summary>
        public PackingContainer Workflow
        {
            get
            {
                return this.workflow;
            }
            set
            {
                this.workflow = value;
            }
        }
        public PackingContainer Metadata
        {
            get
            {
                return this.metadata;
            }
            set
            {
                this.metadata = value;
            }
        }
        private PackingContainer workflow;
        private PackingContainer metadata;
    }
}
