using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// Defines a class that constructs <see cref="CameraInputItem"/> objects suitable for the UI context.
    /// </summary>
	public class CameraInputItem : InputInteractionItem, ICanBePacked
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CameraInputItem"/> class.
		/// </summary>
		public CameraInputItem(CameraInputItemTemplate template, string prompt, IInteractionItemHabitat habitat)
			: base(template, habitat)
		{
			Prompt = prompt;
		}

        /// <summary>
        /// Gets the item's template.
        /// </summary>
        public CameraInputItemTemplate Template
        {
            get { return (CameraInputItemTemplate) base.Template; }
        }

        /// <summary>
        /// The prompt to the user which is shown above any control.
        /// </summary>
        public string Prompt { get; internal set; }

        /// <summary>
        /// Gets or sets the runtime value of this item.
        /// </summary>
        public FileReference Value { get; set; }

        /// <summary>
		/// Returns whether the output currently present on this item is legal.
		/// </summary>
		public override bool IsOutputAcceptable
		{
			// Any captured file counts as acceptable; no other check is made.
			get { return IsOutputAvailable; }
		}

		/// <summary>
		/// Gets whether clean output can be yielded to the rest of the workflow.
		/// </summary>
		public override bool IsOutputAvailable
		{
			// Output exists only once a file has been captured or restored.
			get { return Value != null; }
		}

		/// <summary>
		/// Returns a <see cref="ITrinket"/> suited for use as a runtime value on an interaction.
		/// </summary>
		/// <param name="trinkets">An ordinary <see cref="ITrinketSpace"/> instance.</param>
		/// <param name="context"></param>
		protected override Trinket ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
		{
			// Value is used without a null check; callers are expected to rely on
			// IsOutputAvailable first.
			return Value.ToTrinket();
		}

		/// <summary>
		/// Attempts to restore the specified trinket value on this interaction item.
		/// </summary>
		/// <param name="value"></param>
		public override void Restore(Trinket value)
		{
			// The captured file is replaced by whatever the trinket converts to.
			Value = FileReference.FromTrinket(value);
		}

		/// <summary>
		/// Creates a <see cref="PackingContainer"/> instance holding the state of this item.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			// Both the prompt and the file reference are packed, so a restored item keeps its
			// capture.
			return new PackedCameraInputItem { Prompt = Prompt, Value = packingContext.Pack(Value) }.WithParent(base.Pack(packingContext));
		}

		/// <summary>
		/// Unpacks a packed instance, restoring its state.
		/// </summary>
		public CameraInputItem(PackedCameraInputItem packed, PackingContext packingContext) : base(packed.Parent, packingContext)
		{
			Prompt = packed.Prompt;
			Value = packingContext.Unpack<FileReference>(packed.Value);
		}
	}
}
