using System;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
    /// <summary>
    /// A record field is like a static text item, but two templates are used for the
    /// label and the text.
    /// </summary>
    public class RecordFieldItemTemplate : InteractionItemTemplate, ICanBePacked
    {
        #region Storage

        private LocalizedTemplateString label;
        private LocalizedTemplateString text;

        private bool useLargeFont;

        #endregion

        #region Public Interface

        /// <summary>
        /// Initializes a new <see cref="RecordFieldItemTemplate" />.
        /// </summary>
        /// <param name="label">The template of the label to show.</param>
        /// <param name="text">The template of the text to show.</param>
        /// <param name="useLargeFont">Value indicating whether to use a larger or small font for the text display.</param>
        public RecordFieldItemTemplate(LocalizedTemplateString label, LocalizedTemplateString text, bool useLargeFont) : base(Guid.NewGuid())
        {
            // Label and text are not checked for null here, unlike the input templates; Create
            // would fail on a null template.
            Label = label;
            Text = text;
            UseLargeFont = useLargeFont;
        }

        /// <summary>
        /// Gets the template of the label to show.
        /// </summary>
        public LocalizedTemplateString Label
        {
            get { return this.label; }
            private set { this.label = value; }
        }

        /// <summary>
        /// Gets the template of the text to show.
        /// </summary>
        public LocalizedTemplateString Text
        {
            get { return this.text; }
            private set { this.text = value; }
        }

        /// <summary>
        /// Gets value indicating whether to use a larger or small font for the text display.
        /// </summary>
        public bool UseLargeFont
        {
            get { return this.useLargeFont; }
            private set { this.useLargeFont = value; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates the runtime instance of this template.
        /// </summary>
        /// <returns>The runtime instance of this template.</returns>
        internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // Both templates are resolved against the same trinket space and language each time an
            // item is created, so the label and text always reflect the current values.
            return new RecordFieldItem(
                Label.ResolveToString(trinkets, languageCode),
                Text.ResolveToString(trinkets, languageCode),
                UseLargeFont,
                this);
        }

        #endregion

        #region ICanBePacked Members

        /// <summary>
        /// Packs this instance using a packing context.
        /// </summary>
        /// <param name="packingContext">The packing context.</param>
        /// <returns>A packed instance.</returns>
        public PackingContainer Pack(PackingContext packingContext)
        {
            // The packed record keeps the label, text and font flag; the base part (identity and
            // shared fields) is attached as its parent so unpacking can rebuild the base first.
            var packed = new PackedRecordFieldItemTemplate
            {
                Label = Packer.Pack(Label, packingContext),
                Text = Packer.Pack(Text, packingContext),
                UseLargeFont = UseLargeFont
            };
            return packed.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Constructs a <see cref="RecordFieldItemTemplate" /> from it's packed data.
        /// </summary>
        /// <param name="packed">The packed data.</param>
        /// <param name="context">The packing context.</param>
        public RecordFieldItemTemplate(PackedRecordFieldItemTemplate packed, PackingContext context) : base(packed.Parent)
        {
            // Text is unpacked before Label here, the reverse of packing; each is read by name
            // from the packed record, so the order does not matter.
            Text = Unpacker.Unpack<LocalizedTemplateString>(packed.Text, context);
            Label = Unpacker.Unpack<LocalizedTemplateString>(packed.Label, context);
            UseLargeFont = packed.UseLargeFont;
        }

        #endregion
    }
}
