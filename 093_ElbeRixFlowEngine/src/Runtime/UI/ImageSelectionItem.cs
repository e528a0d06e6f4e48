/*
 * Lets the user pick images from cells that the template builds from its source data, in single-
 * or multi-select mode, and outputs the matching records of that source table. A cell's Index is
 * used as the record position in the resolved table. On reload, selection carries over by image
 * URL. Packing and container restore keep only the selected indexes, then rebuild the cells from
 * the template and re-mark those whose Index matches.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ImageSelectionItem : InputInteractionItem, ICanBePacked, ITypeConvertable
    {
        public string Prompt { get; }
        public IEnumerable<int> SelectedIndices => Cells.Where(c => c.IsSelected).Select(c => c.Index);
        public new ImageSelectionItemTemplate Template => (ImageSelectionItemTemplate) base.Template;
        public IReadOnlyList<ImageSelectionItemCell> Cells { get; private set; }

        /// <summary>
        /// Multi-select always has output because an empty selection is a valid result;
        /// single-select needs at least one selected cell.
        /// </summary>
        public override bool IsOutputAvailable
        {
            get
            {
                if (Template.MultiSelect)
                    return true;
                return Cells.Any(c => c.IsSelected);
            }
        }

        /// <summary>
        /// A hidden item is accepted even when nothing is selected.
        /// </summary>
        public override bool IsOutputAcceptable => IsOutputAvailable || Hidden;

        internal ImageSelectionItem(
            ImageSelectionItemTemplate template, 
            string prompt, 
            IEnumerable<ImageSelectionItemCell> cells,
            bool hidden,
            IInteractionItemHabitat habitat)
            : base(template, hidden, habitat)
        {
            Cells = cells.ToList();
            Prompt = prompt;
        }

        /// <summary>
        /// The index here is a list position, not a cell's Index value, and a position outside
        /// Cells throws from the list indexer. In single-select mode, selecting first clears every
        /// cell: with cell 1 selected, SetCellSelection(2, true) leaves only cell 2 selected.
        /// Deselecting never touches other cells.
        /// </summary>
        public void SetCellSelection(int index, bool selected)
        {
            if (selected && !Template.MultiSelect)
            {
                foreach(var cell in Cells)
                    cell.IsSelected = false;
            }

            Cells[index].IsSelected = selected;
        }

        public override Task MergeFrom(InteractionItem predecessor)
        {
            var oldItem = predecessor as ImageSelectionItem;
            // Unless the template discards changes, a new cell is selected when any selected old
            // cell has the same Url. Selection therefore follows the image even if cells are
            // reordered, and cells with no matching URL end up unselected.
            if (oldItem != null && Template.ReloadMergeStrategy != ReloadMergeStrategy.DiscardChanges)
            {
                Cells.ForEach(cell =>
                    cell.IsSelected = oldItem.Cells.Any(c => c.Url == cell.Url && c.IsSelected));
            }

            return Task.CompletedTask;
        }

        protected override async Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            // The source is resolved and converted to a table so that records can be fetched by
            // position.
            var trinket = await TrinketConvert.ConvertToTableTrinketAsync(await Template.Source.ResolveTrinket(trinkets));

            if (Template.MultiSelect)
            {
                // The Index values of the selected cells pick the records, in cell order.
                return await trinket.GetRecords(Cells.Where(c => c.IsSelected).Select(c => c.Index));
            }

            if (IsOutputAvailable)
            {
                return await trinket.GetRecord(Cells.First(c => c.IsSelected).Index);
            }

            // no output value provided
            return await ((TableVariable) await trinket.ToVariable(OutputVariableName)).ToRowVariable(null).ToEmptyTrinket();
        }

        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }

        /// <summary>
        /// Only the Index values of selected cells are stored, not URLs or cells. Pack(context)
        /// here resolves to the input base's Pack, which supplies the parent chain.
        /// </summary>
        PackingContainer ICanBePacked.Pack(PackingContext context)
        {
            return new PackedImageSelectionItem
            {
                SelectedItems = Cells.Where(c => c.IsSelected).Select(c => c.Index).ToList(),
                Prompt = Prompt
            }.WithParent(Pack(context));
        }

        public ImageSelectionItem(PackedImageSelectionItem packed, PackingContext context)
            : base(packed.Parent, context)
        {
            Prompt = packed.Prompt;
            var selected = new HashSet<int>(packed.SelectedItems.Thing);
            // Constructors cannot await, so CreateCells is run and waited on synchronously. The
            // packing context must hold both an ITrinketSpace and an IExecutionContext.
            Cells = BlockableTask.Run(() => Template.CreateCells(context.Peek<ITrinketSpace>().Chain(context.Peek<IExecutionContext>().CommonTrinkets),
                context.Peek<IExecutionContext>().LanguageCode)).GetAwaiter().GetResult().ToList();
            // Stored indexes that match no rebuilt cell are ignored.
            foreach(var cell in Cells)
                cell.IsSelected = selected.Contains(cell.Index);
        }

        /// <summary>
        /// Container restore goes through this factory so CreateCells can be awaited. The private
        /// constructor leaves Cells unset until it is filled here.
        /// </summary>
        public static async Task<ImageSelectionItem> Create(
            ImageSelectionItemContainer container,
            PackingContext context)
        {
            var item = new ImageSelectionItem(container, context);

            var selected = new HashSet<int>(container.SelectedIndexes);
            var cells = await item.Template.CreateCells(
                context.Peek<ITrinketSpace>().Chain(context.Peek<IExecutionContext>().CommonTrinkets),
                context.Peek<IExecutionContext>().LanguageCode);
            item.Cells = cells.ToList();
            foreach(var cell in item.Cells)
                cell.IsSelected = selected.Contains(cell.Index);

            return item;
        }

        private ImageSelectionItem(ImageSelectionItemContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            Prompt = container.Prompt;
        }
    }

    /// <summary>
    /// One selectable image: Text, Url and Index are fixed at creation, and only IsSelected
    /// changes.
    /// </summary>
    public class ImageSelectionItemCell
    {
        public string Text { get; private set; }

        public string Url { get; private set; }

        public bool IsSelected { get; set; }

        public int Index { get; private set; }

        internal ImageSelectionItemCell(string text, string url, bool selected, int index)
        {
            Text = text;
            Url = url;
            IsSelected = selected;
            Index = index;
        }
    }
}
