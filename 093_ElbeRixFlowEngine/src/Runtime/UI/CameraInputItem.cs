/*
 * Holds a captured file as the answer of an input interaction item. It turns that file into a
 * trinket for the flow, rebuilds it from one, and carries it through reloads and packing. Value
 * stays null until a file is set. While it is null, output is unavailable, but a hidden item still
 * counts as acceptable.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class CameraInputItem : InputInteractionItem, ICanBePacked, ITypeConvertable
	{
		public CameraInputItemTemplate Template => (CameraInputItemTemplate)base.Template;

		public CameraInputItem(CameraInputItemTemplate template, string prompt, bool hidden, IInteractionItemHabitat habitat)
			: base(template, hidden, habitat)
		{
			Prompt = prompt;
		}

		public string Prompt { get; }

		public FileReference Value { get; set; }

		public override Task MergeFrom(InteractionItem predecessor)
		{
			// Keeps the predecessor's file unless the template's strategy discards changes. A
			// predecessor of another item type leaves Value untouched.
			if (predecessor is CameraInputItem cameraInputPredecessor && Template.ReloadMergeStrategy != ReloadMergeStrategy.DiscardChanges)
				Value = cameraInputPredecessor.Value;
			return Task.CompletedTask;
		}

		public override bool IsOutputAcceptable => IsOutputAvailable || Hidden;

		public override bool IsOutputAvailable => Value != null;

		protected override Task<Trinket> ToTrinket(ITrinketSpace trinkets, Context.IExecutionContext context)
		{
			// With no file, it still returns a record: the filename member holds the output
			// variable name and the data member holds an empty string.
			if (!IsOutputAvailable)
			{
				return Task.FromResult((Trinket)new RecordTrinketBuilder()
				.With(Model.Variables.RecordVariable.FileRecordFilenameMember, OutputVariableName)
				.With(Model.Variables.RecordVariable.FileRecordDataMember, StringTrinket.Empty).ToTrinket());
			}
			return Task.FromResult(Value.ToTrinket());
		}

		public override async ValueTask Restore(Trinket value)
		{
			Value = await FileReference.FromTrinket(value);
		}

		/// <summary>
		/// Yields at most one treasure, the stored file's, and none while Value is null.
		/// </summary>
		public override async IAsyncEnumerable<Treasure> FindTreasures()
		{
			if (Value != null)
				yield return Value.Treasure;
		}

		public override T Accept<T>(IInteractionItemVisitor<T> visitor)
		{
			return visitor.Visit(this);
		}

		/// <summary>
		/// Packs its own prompt and file, then attaches the base class's packing as the parent; the
		/// constructor below reverses this.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedCameraInputItem()
			{
				Prompt = Prompt,
				Value = packingContext.Pack(Value)
			}.WithParent(base.Pack(packingContext));
		}

		public CameraInputItem(PackedCameraInputItem packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			Prompt = packed.Prompt;
			Value = packingContext.Unpack<FileReference>(packed.Value);
		}

		/// <summary>
		/// The container already holds a FileReference, so it is assigned without unpacking.
		/// </summary>
		public CameraInputItem(CameraInputItemContainer container, PackingContext context) : base(container.Parent, context)
		{
			Prompt = container.Prompt;
			Value = container.Value;
		}
	}
}
