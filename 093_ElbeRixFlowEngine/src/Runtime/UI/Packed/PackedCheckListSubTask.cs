/*
 * Packed checklist sub-task. It adds a list of items, the id of the running item, a flag for
 * adding entries and the current row name to the packed output sub-task.
 */
using System;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedCheckListSubTask : PackingContainer<PackedOutputSubTask>
    {
        public PackedList Items
        {
            get;
            set;
        }

        /// <summary>
        /// A plain Guid rather than a packed wrapper, so it defaults to Guid.Empty when unset.
        /// </summary>
        public Guid CurrentRunningItemId
        {
            get;
            set;
        }

        public PackedBoolean AllowAdd
        {
            get;
            set;
        }

        public PackedString CurrentRowName
        {
            get;
            set;
        }
    }
}
