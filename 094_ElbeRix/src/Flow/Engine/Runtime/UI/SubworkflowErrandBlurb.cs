using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// A blurb to display related to subworkflow errands.
    /// </summary>
    public class SubworkflowErrandBlurb : ICanBePacked
    {
        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>The key.</value>
        public string Key { get; private set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; private set; }

        /// <summary>
        /// Gets the darker theme color.
        /// </summary>
        /// <value>The darker theme color.</value>
        public string DarkerThemeColor { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubworkflowErrandBlurb"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public SubworkflowErrandBlurb(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        /// <summary>
        /// Packs this object for serialization.
        /// </summary>
        /// <param name="packingContext">The packing context.</param>
        public PackingContainer Pack(PackingContext packingContext)
        {
            // Has no base part to attach, unlike the interaction items, so the container is
            // returned directly.
            return new PackedSubworkflowErrandBlurb
            {
                Key = this.Key,
                Value = this.Value,
                DarkerThemeColor = this.DarkerThemeColor
            };
        }

        /// <summary>
        /// Unpacks this object for deserialization.
        /// </summary>
        /// <param name="packed">The packed object.</param>
        /// <param name="packingContext">The packing context.</param>
        public SubworkflowErrandBlurb(PackedSubworkflowErrandBlurb packed, PackingContext packingContext)
        {
            this.Key = packed.Key;
            this.Value = packed.Value;
            // The color is settable after construction, so it is carried through packing
            // explicitly or it would be lost on resume.
            this.DarkerThemeColor = packed.DarkerThemeColor;
        }
    }
}
