/*
 * Packed item creation sub-task that adds a list of items to the packed output sub-task.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedItemCreationSubTask : PackingContainer<PackedOutputSubTask>
    {
        public PackedList Items
        {
            get;
            set;
        }
    }
}
