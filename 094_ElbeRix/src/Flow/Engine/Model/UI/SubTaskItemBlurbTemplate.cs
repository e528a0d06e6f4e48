using System;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
    /// <summary>
    /// An SubworkflowErrandBlurb is a simple key and value pair that will be displayed below its parent's name; this
    /// class represents the template of such an object and is used to generate the actual <see cref="SubworkflowErrandBlurb" /> object at runtime.
    /// </summary>
    public class SubTaskItemBlurbTemplate : ICanBePacked
    {
        #region Storage
        private LocalizedTemplateString title;
        private LocalizedTemplateString value;
        #endregion

        /// <summary>
        /// Initializs a new <see cref="SubTaskItemBlurbTemplate" />
        /// </summary>
        /// <param name="title">The title of the data to be shown.</param>
        /// <param name="value">The value of the data to be shown.</param>
        public SubTaskItemBlurbTemplate(LocalizedTemplateString title, LocalizedTemplateString value)
        {
            // Title and value are not checked for null; a null template fails only when the blurb
            // is resolved.
            Title = title;
            Value = value;
        }

        /// <summary>
        /// Get the value that represents the title.
        /// </summary>
        public LocalizedTemplateString Title
        { 
            get {return this.title;}
            private set { this.title = value; }
        }

        /// <summary>
        /// Gets the value that represents the description.
        /// </summary>
        public LocalizedTemplateString Value
        {
            get {return this.value;}
            private set { this.value = value; }
        }

        #region ICanBePacked members

        /// <summary>
        /// Packs this instance using a packing context.
        /// </summary>
        /// <param name="packingContext">The packing context.</param>
        /// <returns>A packed instance.</returns>
        public PackingContainer Pack(PackingContext packingContext)
        {
            // There is no base part, so the packed blurb is returned without WithParent.
            var packed = new PackedSubTaskItemBlurbTemplate
            {
                Title = Packer.Pack(Title, packingContext),
                Value = Packer.Pack(Value, packingContext)
            };
            return packed;
        }

        /// <summary>
        /// Constructs a <see cref="SubTaskItemBlurbTemplate" /> from it's 
        /// packed data.
        /// </summary>
        /// <param name="packed">The packed data.</param>
        /// <param name="context">The packing context.</param>
        public SubTaskItemBlurbTemplate(PackedSubTaskItemBlurbTemplate packed, PackingContext context)
        {
            // Title and value are unpacked from their own fields; both must be present in the
            // packed data for ResolveToBlurb to work.
            Title = Unpacker.Unpack<LocalizedTemplateString>(packed.Title, context);
            Value = Unpacker.Unpack<LocalizedTemplateString>(packed.Value, context);
        }

        #endregion

        /// <summary>
        /// Resolves a <see cref="SubTaskItemBlurbTemplate" /> representation to its <see cref="SubworkflowErrandBlurb" /> representation.
        /// </summary>
        /// <param name="languageCode">The language that the blurb should be resolved to.</param>
        /// <param name="trinketSpace">The current trinketspace</param>
        /// <returns>The apropriate representation.</returns>
        public SubworkflowErrandBlurb ResolveToBlurb(String languageCode, ITrinketSpace trinketSpace)
        {
            // Both title and value are resolved against the same trinket space and language,
            // giving one display string each.
            return new SubworkflowErrandBlurb(Title.ResolveToString(trinketSpace, languageCode), Value.ResolveToString(trinketSpace, languageCode));
        }
    }
}
