/*
 * Packed sub-task list item that holds its sub-tasks in a PackedList.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedSubTaskListItem : PackingContainer<PackedMultiInputInteractionItem>
    {
        public PackedList SubTasks
        {
            get;
            set;
        }
    }
}
