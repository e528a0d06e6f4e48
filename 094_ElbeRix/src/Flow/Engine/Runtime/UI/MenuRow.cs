/*
 * Pairs a trinket value with its display text for a menu, and packs and unpacks both fields.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class MenuRow : ICanBePacked
    {
        public MenuRow(Trinket value, string displayText)
        {
            Value = value;
            DisplayText = displayText;
        }

        public Trinket Value { get; set; }
        public string DisplayText { get; set; }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedMenuRow()
            {
                Value = Packer.Pack((ICanBePacked) Value, packingContext),
                DisplayText = DisplayText
            };
        }

        public MenuRow(PackedMenuRow packed, PackingContext context)
        {
            Value = Unpacker.Unpack<Trinket>(packed.Value, context);
            DisplayText = packed.DisplayText;
        }
    }
}
