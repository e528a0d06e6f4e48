/*
 * Packed assignment step whose only field is a packed list of assignments.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedAssignmentStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackedList Assignments { get; set; }
    }
}
