using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// A static text item.
    /// </summary>
    public class StaticTextItem : InteractionItem, ICanBePacked
    {
        /// <summary>
        /// Gets or sets the text to display.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StaticTextItem"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="template">The template.</param>
        public StaticTextItem(string text, StaticTextItemTemplate template)
            : base(template)
        {
            // Stored as given, with no check for null.
            this.Text = text;
        }

        /// <summary>
        /// Packs this object for serialization.
        /// </summary>
        /// <param name="packingContext">The packing context.</param>
        public new PackingContainer Pack(PackingContext packingContext)
        {
            var packed = new PackedStaticTextItem
            {
                Text = this.Text
            };

            // The base part is packed first and attached as parent, so unpacking reads it back
            // through packed.Parent before this level's fields.
            return packed.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Unpacks this object for deserialization.
        /// </summary>
        /// <param name="packed">The packed object.</param>
        /// <param name="packingContext">The packing context.</param>
        public StaticTextItem(PackedStaticTextItem packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            // Restores only the text; everything else comes from the base constructor, which runs
            // first.
            this.Text = packed.Text;
        }
    }
}
