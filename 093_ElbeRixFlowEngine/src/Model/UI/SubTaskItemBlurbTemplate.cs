/*
 * Holds a localized title and a localized value and resolves both into a SubworkflowErrandBlurb
 * for a given language and trinket space. It packs into PackedSubTaskItemBlurbTemplate and is
 * rebuilt from it by the packed constructor. It also reports the variable names that the two
 * templates use.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class SubTaskItemBlurbTemplate : ICanBePacked, ITypeConvertable
    {
        public SubTaskItemBlurbTemplate(LocalizedTemplateString title, LocalizedTemplateString value)
        {
            Title = title;
            Value = value;
        }

        public LocalizedTemplateString Title { get; private set; }

        public LocalizedTemplateString Value { get; private set; }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSubTaskItemBlurbTemplate()
            {
                Title = Packer.Pack(Title, packingContext),
                Value = Packer.Pack(Value, packingContext),
            };
        }

        public SubTaskItemBlurbTemplate(PackedSubTaskItemBlurbTemplate packed, PackingContext context)
        {
            Title = Unpacker.Unpack<LocalizedTemplateString>(packed.Title, context);
            Value = Unpacker.Unpack<LocalizedTemplateString>(packed.Value, context);
        }

        /// <summary>
        /// Title is resolved before Value, each awaited in turn, and the two strings go into the
        /// blurb in that order.
        /// </summary>
        public async Task<SubworkflowErrandBlurb> ResolveToBlurb(string languageCode, ITrinketSpace trinketSpace)
        {
            var title = await Title.ResolveToString(trinketSpace, languageCode);
            var value = await Value.ResolveToString(trinketSpace, languageCode);
            return new SubworkflowErrandBlurb(title, value);
        }

        public IEnumerable<string> GetNamesOfUsedVariables()
        {
            // Title names come before Value names, and a name used in both is yielded twice.
            foreach (var item in Title.GetNamesOfUsedVariables())
                yield return item;

            foreach (var item in Value.GetNamesOfUsedVariables())
                yield return item;
        }
    }
}
