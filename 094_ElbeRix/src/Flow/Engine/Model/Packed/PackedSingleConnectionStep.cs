/*
 * Adds a single Connection string on top of the PackedWorkflowStep layer, which the handover,
 * join, script and other step classes take as their type argument.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedSingleConnectionStep : PackingContainer<PackedWorkflowStep>
    {
        public PackedString Connection
        {
            get
            {
                return this.connection;
            }
            set
            {
                this.connection = value;
            }
        }
        private PackedString connection;
    }
}
