/*
 * Holds one check-list errand's state: its item Guid, a completion flag, the RecordTrinket for its
 * row, an optional execution Guid and the parent ErrandContainer.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System;
    using ElbeRix.Flow.Engine.Runtime.Data;

    public class CheckListSubTaskErrandContainer
    {
        public CheckListSubTaskErrandContainer(
            Guid itemId,
            bool isCompleted,
            RecordTrinket rowTrinket,
            Guid? executionIdentity,
            ErrandContainer parent)
        {
            this.ItemId = itemId;
            this.IsCompleted = isCompleted;
            this.RowTrinket = rowTrinket;
            this.ExecutionIdentity = executionIdentity;
            this.Parent = parent;
        }

        public Guid ItemId { get; private set; }

        public bool IsCompleted { get; private set; }

        public RecordTrinket RowTrinket { get; private set; }

        /// <summary>
        /// Unlike ItemId, which as a Guid value type is never null, this is nullable, so an errand
        /// may have no execution identity.
        /// </summary>
        public Guid? ExecutionIdentity { get; private set; }

        public ErrandContainer Parent { get; private set; }
    }
}
