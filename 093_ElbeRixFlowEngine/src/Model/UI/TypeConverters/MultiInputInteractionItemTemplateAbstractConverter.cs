/*
 * Serializes the shared part of multi-input interaction templates. That part holds only a version
 * tag and a nested parent section, which is handed on to InteractionItemTemplateAbstractConverter.
 * Both methods are internal and are called by other converters while they handle their own parent
 * section.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class MultiInputInteractionItemTemplateAbstractConverter
    {
        const int VERSION = 1;

        internal async ValueTask ToJson(MultiInputInteractionItemTemplate template, IJsonWriter writer, PackingContext context)
        {
            // The tag is written even though this layer has no fields of its own, so fields can be
            // added later under a new version.
            writer.WriteVersionTag(VERSION);
            
            await writer.WriteParentAsync(()
                => (new InteractionItemTemplateAbstractConverter()).ToJson(template, writer, context));

        }

        internal async ValueTask<MultiInputInteractionItemTemplateContainer> FromJson(IJsonReader reader, PackingContext context)
        {
            // A tag other than 1 is rejected before the nested parent section is read.
            reader.AssertVersionTag(VERSION);
            
            var baseTemplate = await reader.ReadParentAsync(()
                => (new InteractionItemTemplateAbstractConverter()).FromJson(reader, context));
#pragma warning disable CS0618 // Type or member is obsolete.
            return new MultiInputInteractionItemTemplateContainer(baseTemplate);
#pragma warning restore CS0618 // Type or member is obsolete.
        }
    }
}
