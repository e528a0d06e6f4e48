using System;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
    /// <summary>
    /// A text item, usually used for delivering instructions or information to the user.
    /// </summary>
    public class StaticTextItemTemplate : InteractionItemTemplate, ICanBePacked
    {
        private LocalizedTemplateString textTemplate;

        /// <summary>
        /// Initializes a new <see cref="StaticTextItemTemplate" />.
        /// </summary>
        /// <param name="textTemplate">The template of the text validated at runtime.</param>
        public StaticTextItemTemplate(LocalizedTemplateString textTemplate) : base(Guid.NewGuid())
        {
            // The text template is not checked for null; Create resolves it each time, so a null
            // template fails only when the item is built.
            TextTemplate = textTemplate;
        }

        /// <summary>
        /// Gets the template of the text validated at runtime.
        /// </summary>
        public LocalizedTemplateString TextTemplate
        {
            get { return this.textTemplate; }
            private set { this.textTemplate = value; }
        }

        internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // The text is resolved once per created item; later changes to the trinket space do
            // not update an item already created.
            return new StaticTextItem(TextTemplate.ResolveToString(trinkets, languageCode), this);
        }


        #region ICanBePacked Interface

        /// <summary>
        /// Packs this instance using a packing context.
        /// </summary>
        /// <param name="packingContext">The packing context.</param>
        /// <returns>A packed instance.</returns>
        public PackingContainer Pack(PackingContext packingContext)
        {
            // The base part is packed as the parent so the unpacking constructor can rebuild it
            // from packed.Parent.
            var packed = new PackedStaticTextItemTemplate
            {
                TextTemplate = Packer.Pack(TextTemplate, packingContext)
            };
            return packed.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Constructs a <see cref="StaticTextItemTemplate" /> from it's 
        /// packed data.
        /// </summary>
        /// <param name="packed">The packed data.</param>
        /// <param name="context">The packing context.</param>
        public StaticTextItemTemplate(PackedStaticTextItemTemplate packed, PackingContext context) : base(packed.Parent)
        {
            // The base is rebuilt from packed.Parent alone, without the packing context, unlike
            // the input templates.
            TextTemplate = Unpacker.Unpack<LocalizedTemplateString>(packed.TextTemplate, context);
        }

        #endregion
    }
}
