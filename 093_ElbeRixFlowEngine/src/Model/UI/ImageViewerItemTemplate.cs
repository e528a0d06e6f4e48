/*
 * Describes an item that shows one image whose URI is a localized template. Create resolves the
 * URI for the requested language and evaluates the hide condition, then passes both, along with
 * the template, to ImageViewerItem.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;

namespace ElbeRix.Flow.Engine.Model.UI {
    public class ImageViewerItemTemplate : InteractionItemTemplate, ICanBePacked, ITypeConvertable {
        /// <summary>
        /// Each template made here receives a new Guid as its identity.
        /// </summary>
        public ImageViewerItemTemplate(LocalizedTemplateString uri) : base(Guid.NewGuid()) {
            URI = uri;
        }

        public LocalizedTemplateString URI { get; private set; }

        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat) {
            string resolvedURI = await URI.ResolveToString(trinkets, languageCode);
            var hidden = await ConditionToHideTemplate.IsTruthy(trinkets);

            return new ImageViewerItem(resolvedURI, this, hidden);
        }

        /// <summary>
        /// Variables from the hide condition come first, then those of the URI template.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() {
            foreach (var variable in ConditionToHideTemplate.GetNamesOfUsedVariables())
                yield return variable;
            
            foreach (var variable in URI.GetNamesOfUsedVariables())
                yield return variable;
        }

        /// <summary>
        /// Packs the URI and attaches the base item packed data as parent; the packed constructor
        /// restores identity, layout row and hide condition from that parent.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
            => new PackedImageViewerItemTemplate {
                    URI = Packer.Pack(URI, packingContext)
                }.WithParent(base.Pack(packingContext));
        
        public ImageViewerItemTemplate(PackedImageViewerItemTemplate packed, PackingContext context) : base(packed.Parent) {
            this.URI = Unpacker.Unpack<LocalizedTemplateString>(packed.URI, context);
        }

        internal ImageViewerItemTemplate(ImageViewerItemTemplateContainer container, PackingContext context) : base(container.Parent, context) {
            URI = container.Uri;
        }
    }
}
