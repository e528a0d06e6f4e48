/*
 * Defines a header item whose text is a localized template. Create resolves that text for the
 * requested language and evaluates the hide condition to build a HeaderItem. The class reports the
 * variables used by the text and the hide condition, and packs to and from
 * PackedHeaderItemTemplate.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class HeaderItemTemplate : InteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Each instance made this way gets a new random identity from Guid.NewGuid.
        /// </summary>
        public HeaderItemTemplate(LocalizedTemplateString textTemplate) : base(Guid.NewGuid())
        {
            TextTemplate = textTemplate;
        }

        public LocalizedTemplateString TextTemplate { get; private set; }

        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode,
                                                           IInteractionItemHabitat habitat)
        {
            string title = await TextTemplate.ResolveToString(trinkets, languageCode);
            return new HeaderItem(title, this, await ConditionToHideTemplate.IsTruthy(trinkets));
        }

        /// <summary>
        /// Names are yielded lazily and not deduplicated; the hide condition's names are yielded
        /// both before and after the text's names.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var name in ConditionToHideTemplate.GetNamesOfUsedVariables())
            {
                yield return name;
            }

            foreach (var name in TextTemplate.GetNamesOfUsedVariables())
            {
                yield return name;
            }

            foreach (var name in ConditionToHideTemplate.GetNamesOfUsedVariables())
            {
                yield return name;
            }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Only the text template is packed here; everything else goes through base.Pack as the
            // parent.
            return new PackedHeaderItemTemplate
            {
                TextTemplate = Packer.Pack(TextTemplate, packingContext)
            }.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Restores the base part from packed.Parent and unpacks the text with the given context.
        /// </summary>
        public HeaderItemTemplate(PackedHeaderItemTemplate packed, PackingContext context) : base(packed.Parent)
        {
            TextTemplate = packed.TextTemplate.Unpack<LocalizedTemplateString>(context);
        }

        public HeaderItemTemplate(HeaderItemTemplateContainer container, PackingContext context) : base(container.Parent, context)
        {
            TextTemplate = container.TextTemplate;
        }
    }
}
