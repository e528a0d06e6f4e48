/*
 * Holds a key and value pair for display with a subworkflow errand, plus an optional darker theme
 * color. The pair is fixed at construction, while the color can be set afterwards. All three
 * values are written by Pack and read back by the restore constructor.
 */
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class SubworkflowErrandBlurb : ICanBePacked, ITypeConvertable
    {
        public SubworkflowErrandBlurb(string key, string value) {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public string Value { get; }
        /// <summary>
        /// This is the only mutable member; the key/value constructor leaves it null until it is
        /// assigned.
        /// </summary>
        public string DarkerThemeColor { get; set; }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSubworkflowErrandBlurb()
            {
                Key = Key,
                Value = Value,
                DarkerThemeColor = DarkerThemeColor
            };
        }

        /// <summary>
        /// Restores the key, the value and the color together, so the color survives a round trip
        /// even though the normal constructor does not set it.
        /// </summary>
        public SubworkflowErrandBlurb(PackedSubworkflowErrandBlurb packed, PackingContext packingContext) {
            Key = packed.Key;
            Value = packed.Value;
            DarkerThemeColor = packed.DarkerThemeColor;
        }
    }
}
