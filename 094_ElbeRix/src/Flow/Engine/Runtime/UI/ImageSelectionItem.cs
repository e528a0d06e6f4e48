/*
 * Input item that lets a user pick one or several images from cells produced from a template, then
 * turns the choice into records of the template's source table by cell index. Cells hold the
 * selection state; output checks and conversion read it. Packing keeps only the prompt and the
 * selected indices, and unpacking rebuilds the cells from the template, so the trinket space and
 * execution context must be available on the packing context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class ImageSelectionItem : InputInteractionItem, ICanBePacked
	{
		private List<ImageSelectionItemCell> cells;
		private string _prompt;

		internal ImageSelectionItem(ImageSelectionItemTemplate template, string prompt, IEnumerable<ImageSelectionItemCell> cells, IInteractionItemHabitat habitat)
			: base(template, habitat)
		{
			this.cells = cells.ToList();
			this.Prompt = prompt;
		}

		public string Prompt { get => _prompt; private set => _prompt = value; }

		public IEnumerable<int> SelectedIndices { get { return Cells.Where(c => c.IsSelected).Select(c => c.Index); } }
		public new ImageSelectionItemTemplate Template { get { return (ImageSelectionItemTemplate)base.Template; } }
		public IEnumerable<ImageSelectionItemCell> Cells { get { return this.cells; } }
		/// <summary>
		/// In multi-select mode an empty selection still counts as output, giving an empty set of
		/// records; single-select needs at least one selected cell.
		/// </summary>
		public override bool IsOutputAvailable { get { return Template.MultiSelect || Cells.Any(c => c.IsSelected); } }
		public override bool IsOutputAcceptable { get { return IsOutputAvailable; } }

		protected override Trinket ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
		{
			var t = TrinketConvert.Convert<TableTrinket>(Template.Source.ResolveTrinket(trinkets));
			if (Template.MultiSelect) return t.GetRecords(Cells.Where(c => c.IsSelected).Select(c => c.Index));
			else if (IsOutputAvailable) return t.GetRecord(Cells.First(c => c.IsSelected).Index);
			else throw new ProgrammerSanityException(@"Output not available.");
		}

		#region ICanBePacked

		PackingContainer ICanBePacked.Pack(PackingContext context)
		{
			// Cell text and URLs are not stored; they come back from the template when unpacking.
			return new PackedImageSelectionItem { SelectedItems = this.cells.Where(c => c.IsSelected).Select(c => c.Index).ToList(), Prompt = this.Prompt }.WithParent(Pack(context));
		}

		public ImageSelectionItem(PackedImageSelectionItem packed, PackingContext context)
			: base(packed.Parent, context)
		{
			this.Prompt = packed.Prompt;

			var selection = new HashSet<int>(packed.SelectedItems.Thing);
			// Both Peek calls need an ITrinketSpace and an IExecutionContext already pushed on the
			// packing context.
			this.cells = Template.CreateCells(context.Peek<ITrinketSpace>(), context.Peek<IExecutionContext>().LanguageCode).ToList();
			// Saved indices with no matching recreated cell are simply dropped, and cells not
			// listed start unselected.
			foreach (var c in cells) c.IsSelected = selection.Contains(c.Index);
		}

		#endregion
	}
}
