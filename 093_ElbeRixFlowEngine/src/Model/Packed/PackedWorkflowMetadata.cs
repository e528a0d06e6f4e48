/*
 * Packed workflow metadata: title, description and category as general containers, with theme
 * colour and icon identifier as plain strings.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedWorkflowMetadata : PackingContainer
    {
        public PackingContainer Title { get; set; }

        public PackingContainer Description { get; set; }

        public PackedString ThemeColor { get; set; }

        public PackedString IconIdentifier { get; set; }

        public PackingContainer Category { get; set; }
    }
}
