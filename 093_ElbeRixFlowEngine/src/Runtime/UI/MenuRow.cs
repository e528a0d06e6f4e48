/*
 * One menu choice: a display text and the trinket value it stands for. Packing stores the value
 * through its own packed form, which requires the trinket to be packable, and the packed
 * constructor unpacks it back to a Trinket.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class MenuRow : ICanBePacked, ITypeConvertable
    {
        public MenuRow(Trinket value, string displayText)
        {
            this.Value = value;
            this.DisplayText = displayText;
        }

        public Trinket Value { get; set; }
        public string DisplayText { get; set; }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedMenuRow
                   {
                       Value = Packer.Pack((ICanBePacked) this.Value, packingContext),
                       DisplayText = this.DisplayText
                   };
        }

        public MenuRow(PackedMenuRow packed, PackingContext context)
        {
            Value = packed.Value.Unpack<Trinket>(context);
            DisplayText = packed.DisplayText;
        }
    }
}
