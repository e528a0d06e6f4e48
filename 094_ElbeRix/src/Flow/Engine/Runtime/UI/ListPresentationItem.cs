/*
 * Holds a read-only list shown to the user, made of a prompt and rows that are grouped by their
 * GroupText through ListRowHelper. Packing flattens the groups into one row list, and unpacking
 * groups the rows again, so the grouping itself is never stored.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ListPresentationItem : InteractionItem, ICanBePacked
    {
        private readonly List<ListRowGroup<NonSelectableListRow>> groups;

        public ListPresentationItem(ListPresentationItemTemplate template, string prompt, IEnumerable<NonSelectableListRow> rows)
            : base(template)
        {
            Prompt = prompt;
            groups = CreateGroups(rows).ToList();
        }

        public ListPresentationItemTemplate Template
        {
            get
            {
                return (ListPresentationItemTemplate) base.Template;
            }
        }

        public bool HasGroups
        {
            get
            {
                // False when there are no rows, and also when the first group has a null or empty
                // text. So a list in which no row sets GroupText counts as ungrouped.
                return groups.Count > 0 && !string.IsNullOrEmpty(groups.First().Text);
            }
        }


        public IEnumerable<NonSelectableListRow> AllRows
        {
            // Rows come out group by group, so this order can differ from the order passed to the
            // constructor when group texts are interleaved.
            get { return Groups.SelectMany(g => g.Rows); }
        }

        public IEnumerable<ListRowGroup<NonSelectableListRow>> Groups
        {
            get { return groups; }
        }

        public string Prompt { get; private set; }

        private IEnumerable<ListRowGroup<NonSelectableListRow>> CreateGroups(IEnumerable<NonSelectableListRow> rows)
        {
            return ListRowHelper.CreateGroups(rows);
        }

        /// <summary>
        /// Here Pack(context) binds to the inherited method, because an explicit interface
        /// implementation cannot be called by its simple name. That call supplies the parent
        /// container.
        /// </summary>
        PackingContainer ICanBePacked.Pack(PackingContext context)
        {
            return new PackedListPresentationItem
            {
                Prompt = Prompt,
                Rows = Packer.PackMany(AllRows.Cast<ICanBePacked>(), context)
            }.WithParent(Pack(context));
        }

        public ListPresentationItem(PackedListPresentationItem packed, PackingContext context) : base(packed.Parent, context)
        {
            Prompt = packed.Prompt;
            // The rows are read back in AllRows order and grouped again, which yields the same
            // groups.
            groups = CreateGroups(Unpacker.UnpackMany<NonSelectableListRow>(packed.Rows, context)).ToList();
        }
    }
}
