/*
 * Describes a read-only text item on an interaction screen and turns it into a runtime
 * StaticTextItem. Create resolves the localized text against the current trinket space and
 * language, and evaluates the hide condition inherited from the base template. The class also
 * reports the variables it reads, packs itself with the base template's packed data as parent, and
 * can be rebuilt from that packed form or from a container.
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
    public class StaticTextItemTemplate : InteractionItemTemplate, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Passes a freshly generated Guid to the base constructor, so each template built this way
        /// gets a different one.
        /// </summary>
        public StaticTextItemTemplate(LocalizedTemplateString textTemplate)
            : base(Guid.NewGuid())
        {
            TextTemplate = textTemplate;
        }

        public LocalizedTemplateString TextTemplate { get; private set; }

        public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            var text = await TextTemplate.ResolveToString(trinkets, languageCode);
            // The text is awaited before the hide condition, so both are resolved one after the
            // other against the same trinket space.
            return new StaticTextItem(text, this, await ConditionToHideTemplate.IsTruthy(trinkets));
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            // Hide-condition names are yielded before text names, and duplicates are not removed,
            // so a variable used in both appears twice.
            foreach (var item in ConditionToHideTemplate.GetNamesOfUsedVariables())
                yield return item;

            foreach (var item in TextTemplate.GetNamesOfUsedVariables())
                yield return item;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedStaticTextItemTemplate
            {
                TextTemplate = Packer.Pack(TextTemplate, packingContext),
            }.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// The base state comes from packed.Parent, and the text is unpacked with the context that
        /// is passed in.
        /// </summary>
        public StaticTextItemTemplate(PackedStaticTextItemTemplate packed, PackingContext context)
            : base(packed.Parent)
        {
            TextTemplate = Unpacker.Unpack<LocalizedTemplateString>(packed.TextTemplate, context);
        }

        public StaticTextItemTemplate(StaticTextItemTemplateContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            TextTemplate = container.TextTemplate;
        }
    }
}
