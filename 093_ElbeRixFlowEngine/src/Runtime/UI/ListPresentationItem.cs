/*
 * Shows a read-only list of rows under a prompt, with the rows split into groups by their group
 * text through ListRowHelper. Every constructor, whether from a template, a packed form or a
 * container, rebuilds the groups from a flat row sequence. Packing therefore stores only the flat
 * rows, and grouping is redone on unpack. The item takes no input, so merging and treasure search
 * do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ListPresentationItem : InteractionItem, ICanBePacked, ITypeConvertable
    {
        public ListPresentationItem(ListPresentationItemTemplate template, string prompt, IEnumerable<NonSelectableListRow> rows, bool hidden) : base(template, hidden)
        {
            Prompt = prompt;
            this.groups = CreateGroups(rows).ToList();
        }
        
        public new ListPresentationItemTemplate Template => (ListPresentationItemTemplate) base.Template;

        /// <summary>
        /// Grouping counts as present only when the first group has text; rows that all have an
        /// empty group text form one group with text "", which gives false.
        /// </summary>
        public bool HasGroups => groups.Count > 0 && !string.IsNullOrEmpty(groups.First().Text);

        /// <summary>
        /// Flattens the groups back into one sequence, group by group, so rows of one group come
        /// out together even if they were interleaved on input.
        /// </summary>
        public IEnumerable<NonSelectableListRow> AllRows => Groups.SelectMany(g => g.Rows);
        
        public IReadOnlyList<ListRowGroup<NonSelectableListRow>> Groups => groups;

        private readonly List<ListRowGroup<NonSelectableListRow>> groups;
        
        public string Prompt { get; }

        private IEnumerable<ListRowGroup<NonSelectableListRow>> CreateGroups(IEnumerable<NonSelectableListRow> rows)
        {
            return ListRowHelper.CreateGroups(rows);
        }

        public override Task MergeFrom(InteractionItem predecessor)
        {
            return Task.CompletedTask;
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
        /// Explicit interface implementation; the unqualified Pack call resolves to the inherited
        /// base Pack, whose result becomes the parent of the packed item.
        /// </summary>
        PackingContainer ICanBePacked.Pack(PackingContext context)
        {
            return new PackedListPresentationItem
                   {
                       Prompt = this.Prompt,
                       Rows = this.AllRows.Cast<ICanBePacked>().PackMany(context)
                   }.WithParent(Pack(context));
        }

        public ListPresentationItem(PackedListPresentationItem packed, PackingContext context) : base(packed.Parent, context)
        {
            Prompt = packed.Prompt;
            this.groups = CreateGroups(packed.Rows.UnpackMany<NonSelectableListRow>(context)).ToList();
        }

        internal ListPresentationItem(ListPresentationItemContainer container, PackingContext context) : base(container.Parent, context)
        {
            Prompt = container.Prompt;
            this.groups = CreateGroups(container.Rows).ToList();
        }
    }
}
