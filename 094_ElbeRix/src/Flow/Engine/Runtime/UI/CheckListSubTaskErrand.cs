/*
 * Holds the per-row state of a checklist item: its row values, an item id, whether it has
 * completed, and the identity of the subworkflow execution started for it. IsStarted is derived
 * from that identity rather than stored. Packing keeps the identity as a string, or null when the
 * item has not started.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	/// <summary>
	/// Errand for one checklist row; CheckListSubTask sets its result and blurbs when the row's
	/// subworkflow finishes.
	/// </summary>
	public class CheckListSubTaskErrand : Errand, ICanBePacked
	{
		#region Private Fields

		private Guid itemId;
		private bool isCompleted;
		private RecordTrinket rowTrinket;
		private Guid? executionIdentity;

		#endregion

		#region Constructors

		/// <summary>
		/// Starts with no result and no execution identity, so both IsStarted and IsCompleted are
		/// false.
		/// </summary>
		public CheckListSubTaskErrand(string text, IEnumerable<SubworkflowErrandBlurb> preBlurbs, RecordTrinket rowTrinket, CheckListSubTask parentSubTask)
			: base(text, null, preBlurbs, parentSubTask)
		{
			// Each constructed item gets a new id; the unpacking constructor restores the stored
			// id instead.
			this.ItemId = Guid.NewGuid();
			this.RowTrinket = rowTrinket;
		}

		#endregion

		#region Public Properties

		public Guid ItemId
		{
			get { return this.itemId; }
			private set { this.itemId = value; }
		}

		public bool IsCompleted
		{
			get { return this.isCompleted; }
			set { this.isCompleted = value; }
		}

		public bool IsStarted
		{
			get { return ExecutionIdentity.HasValue; }
		}

		public RecordTrinket RowTrinket
		{
			get { return this.rowTrinket; }
			private set { this.rowTrinket = value; }
		}

		public Guid? ExecutionIdentity
		{
			get { return this.executionIdentity; }
			set { this.executionIdentity = value; }
		}

		#endregion

		#region Serialization

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedCheckListSubTaskErrand
						 {
							 ItemId = ItemId,
							 IsCompleted = IsCompleted,
							 RowTrinket = packingContext.Pack(RowTrinket),
							 ExecutionIdentity = ExecutionIdentity.HasValue ? ExecutionIdentity.Value.ToString() : null
						 }.WithParent(base.Pack(packingContext));
		}

		public CheckListSubTaskErrand(PackedCheckListSubTaskErrand packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			this.ItemId = packed.ItemId;
			this.IsCompleted = packed.IsCompleted;
			this.RowTrinket = packingContext.Unpack<RecordTrinket>(packed.RowTrinket);
			// A null stored value comes back as an unstarted item.
			this.ExecutionIdentity = packed.ExecutionIdentity == null ? (Guid?)null : (Guid?)ParseAssistant.ParseGuid((string)packed.ExecutionIdentity);
		}

		#endregion
	}

}
