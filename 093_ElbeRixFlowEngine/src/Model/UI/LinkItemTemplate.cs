/*
 * Describes a link item with large text, small text, a URI and a link type. Create resolves the
 * three localized texts for one language and evaluates the hide condition, then builds a LinkItem
 * with the template. The type is held as a LinkType enum and is stored in the packed form as its
 * name string.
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
    public class LinkItemTemplate : InteractionItemTemplate, ICanBePacked, ITypeConvertable {
        public LinkItemTemplate(LocalizedTemplateString largeText, LocalizedTemplateString smallText, LocalizedTemplateString uri, string type)
            : base(Guid.NewGuid()) {
            LargeText = largeText;
            SmallText = smallText;
            URI = uri;
            // Enum.Parse is case-sensitive here and throws ArgumentException when the string is
            // not a LinkType member name, so an invalid type fails at construction.
            Type = (LinkType)Enum.Parse(typeof(LinkType), type);
        }

        public LocalizedTemplateString LargeText { get; private set; }
        public LocalizedTemplateString SmallText { get; private set; }
        public LocalizedTemplateString URI { get; private set; }
        public LinkType Type { get; private set; }

        /// <summary>
        /// The resolutions run one after another, each awaited before the next starts.
        /// </summary>
        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat) {
            string resolvedLargeText = await LargeText.ResolveToString(trinkets, languageCode);
            string resolvedSmallText = await SmallText.ResolveToString(trinkets, languageCode);
            string resolvedURI = await URI.ResolveToString(trinkets, languageCode);
            var hidden = await ConditionToHideTemplate.IsTruthy(trinkets);

            return new LinkItem(this, resolvedLargeText, resolvedSmallText, resolvedURI, hidden);
        }

        /// <summary>
        /// Yields the hide condition's variables first, then those of large text, small text and
        /// URI, without removing duplicates.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables() {
            foreach (var variable in ConditionToHideTemplate.GetNamesOfUsedVariables())
                yield return variable;

            foreach (var variable in LargeText.GetNamesOfUsedVariables())
                yield return variable;
            
            foreach (var variable in SmallText.GetNamesOfUsedVariables())
                yield return variable;
            
            foreach (var variable in URI.GetNamesOfUsedVariables())
                yield return variable;
        }

        /// <summary>
        /// Type.ToString gives the member name, which the packed constructor parses back with
        /// Enum.Parse.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
            => new PackedLinkItemTemplate {
                    LargeText = packingContext.Pack(LargeText),
                    SmallText = packingContext.Pack(SmallText),
                    URI = packingContext.Pack(URI),
                    Type = Type.ToString()
                }.WithParent(base.Pack(packingContext));
        
        /// <summary>
        /// Calls the base constructor that parses identity and layout row from the parent's
        /// strings.
        /// </summary>
        public LinkItemTemplate(PackedLinkItemTemplate packed, PackingContext context) : base(packed.Parent) {
            this.LargeText = context.Unpack<LocalizedTemplateString>(packed.LargeText);
            this.SmallText = context.Unpack<LocalizedTemplateString>(packed.SmallText);
            this.URI = context.Unpack<LocalizedTemplateString>(packed.URI);
            this.Type = (LinkType)Enum.Parse(typeof(LinkType), packed.Type);
        }

        /// <summary>
        /// The container already holds a LinkType, so no string parsing happens on this path.
        /// </summary>
        internal LinkItemTemplate(LinkItemTemplateContainer linkItemTemplateContainer, PackingContext context) : base(linkItemTemplateContainer.Parent, context) {
            LargeText = linkItemTemplateContainer.LargeText;
            SmallText = linkItemTemplateContainer.SmallText;
            URI = linkItemTemplateContainer.Uri;
            Type = linkItemTemplateContainer.LinkType;
        }
    }
}
