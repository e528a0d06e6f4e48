/*
 * Packed errand for one checklist entry: its start trinkets, item id, completion flag, row trinket
 * and execution identity.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedCheckListSubTaskErrand : PackingContainer<PackedErrand>
    {
        public PackedList StartTrinkets
        {
            get;
            set;
        }

        /// <summary>
        /// ItemId is a string here, while PackedCheckListSubTask keeps CurrentRunningItemId as a
        /// Guid.
        /// </summary>
        public PackedString ItemId
        {
            get;
            set;
        }

        public PackedBoolean IsCompleted
        {
            get;
            set;
        }

        public PackingContainer RowTrinket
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
