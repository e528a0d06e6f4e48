/*
 * Packed errand for a created sub-task. It adds a removable flag and an execution identity string
 * to the packed errand.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedCreatedSubTaskErrand : PackingContainer<PackedErrand>
    {
        public PackedBoolean IsRemovable
        {
            get;
            set;
        }

        public PackedString ExecutionIdentity
        {
            get;
            set;
        }
    }
}
