/*
 * Extends the base list row with a hyperlink string and packs it in its own container, with the
 * base row's packed data attached as parent.
 */
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class NonSelectableListRow : ListRow, ICanBePacked
    {
        private string hyperlink;
        public NonSelectableListRow(int rowIndex, string largeText, string smallText, string style, string groupText, string hyperLink)
            : base(rowIndex, largeText, smallText, style, groupText)
        {
            Hyperlink = hyperLink;
        }

        public string Hyperlink
        {
            get { return hyperlink; }
            set { hyperlink = value; }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedNonselectableListRow
            {
                Hyperlink = Hyperlink
            }.WithParent(base.Pack(packingContext));
        }

        public NonSelectableListRow(PackedNonselectableListRow packed, PackingContext context) : base(packed.Parent, context)
        {
            // Row index, texts, style and group are restored by the base constructor from
            // packed.Parent.
            Hyperlink = packed.Hyperlink;
        }
    }
}
