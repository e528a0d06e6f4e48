/*
 * One checklist row: its source row values, whether its sub-workflow has started or completed, and
 * that execution's identity. IsStarted is derived from ExecutionIdentity, so setting the identity
 * is what marks a row as started. TakeStateFrom moves progress between matching rows when a
 * checklist is rebuilt, and Pack and the unpacking constructors carry this state across packing.
 */
using Newtonsoft.Json;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class CheckListSubTaskErrand : Errand, ICanBePacked, ITypeConvertable
    {
        public CheckListSubTaskErrand(string text, IEnumerable<SubworkflowErrandBlurb> preBlurbs, RecordTrinket rowTrinket, CheckListSubTask parentSubTask)
            : base(text, null, preBlurbs, parentSubTask)
        {
            // Each new errand gets a fresh ItemId; TakeStateFrom and unpacking overwrite it, so
            // the id survives reloads.
            ItemId = Guid.NewGuid();
            RowTrinket = rowTrinket;
        }

        public Guid ItemId { get; private set; }
        public bool IsCompleted { get; set; }
        public bool IsStarted { get => ExecutionIdentity != null; }
        public RecordTrinket RowTrinket { get; private set; }
        public Guid? ExecutionIdentity { get; set; }

        /// <summary>
        /// Copies only when the other errand has progress; an untouched predecessor leaves this
        /// errand as it is. The row, execution identity, ItemId, completion flag and result are all
        /// replaced, so after a merge the row values come from the predecessor rather than from the
        /// reloaded data.
        /// </summary>
        public void TakeStateFrom(CheckListSubTaskErrand other)
        {
            if (other.IsStarted || other.IsCompleted)
            {
                RowTrinket = other.RowTrinket;
                ExecutionIdentity = other.ExecutionIdentity;
                ItemId = other.ItemId;
                IsCompleted = other.IsCompleted;
                SetResult(other.ResultOrNull);
            }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedCheckListSubTaskErrand
            {
                ItemId = ItemId,
                IsCompleted = IsCompleted,
                RowTrinket = packingContext.Pack(RowTrinket),
                ExecutionIdentity = ExecutionIdentity?.ToString()
            }.WithParent(base.Pack(packingContext));
        }

        public CheckListSubTaskErrand(PackedCheckListSubTaskErrand packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            ItemId = packed.ItemId;
            IsCompleted = packed.IsCompleted;
            RowTrinket = packingContext.Unpack<RecordTrinket>(packed.RowTrinket);
            ExecutionIdentity = packed.ExecutionIdentity == null ? null : Guid.Parse(packed.ExecutionIdentity);
        }

        internal CheckListSubTaskErrand(CheckListSubTaskErrandContainer container, PackingContext context) : base(container.Parent, context)
        {
            ItemId = container.ItemId;
            IsCompleted = container.IsCompleted;
            RowTrinket = container.RowTrinket;
            ExecutionIdentity = container.ExecutionIdentity;
        }
    }
}
