/*
 * A list row that cannot be selected and carries a hyperlink string on top of the base ListRow
 * texts, style and group. It packs and restores that one extra field around the base row's data,
 * whether restoring from a packed form or from a type-converter container.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class NonSelectableListRow : ListRow, ICanBePacked, ITypeConvertable
    {

        public string Hyperlink { get;  }

        public NonSelectableListRow(
            int rowIndex, string largeText, string smallText, string style,string groupText, string hyperLink)
            : base(rowIndex, largeText, smallText, style,groupText)
        {
            Hyperlink = hyperLink;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // The hyperlink rides in the derived container; everything else comes from base.Pack
            // as the parent.
            return new PackedNonselectableListRow() { Hyperlink = Hyperlink }.WithParent(base.Pack(packingContext));
        }

        public NonSelectableListRow(PackedNonselectableListRow packed,PackingContext context): base(packed.Parent,context)
        {
            Hyperlink = packed.Hyperlink;
        }

         internal NonSelectableListRow(NonSelectableListRowContainer container,PackingContext context):base(container.Parent,context)
        {
            Hyperlink = container.Hyperlink;
        }
    }
}
