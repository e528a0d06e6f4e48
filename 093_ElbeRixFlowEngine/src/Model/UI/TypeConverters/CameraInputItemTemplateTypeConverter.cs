/*
 * Converts camera input item templates to and from versioned JSON: a version tag, then the shared
 * input-interaction parent block through InputInteractionItemTemplateAbstractConverter, then the
 * localized prompt, in the same order in both directions.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class CameraInputItemTemplateTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        /// <summary>
        /// Key of the localized prompt, the only field this type adds to its parent.
        /// </summary>
        private const string PROMPT = "p";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            // The parent block is read before the prompt, matching ToJson.
            InputInteractionItemTemplateContainer parent = await reader.ReadParentAsync(() => new InputInteractionItemTemplateAbstractConverter().FromJson(reader, context));
            LocalizedTemplateString prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT, context);
            return new CameraInputItemTemplate(new CameraInputItemTemplateContainer(prompt, parent), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // Despite its name, this local holds the camera template being written.
            CameraInputItemTemplate binaryInputTemplate = (CameraInputItemTemplate)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteParentAsync(() => new InputInteractionItemTemplateAbstractConverter().ToJson(binaryInputTemplate, writer, context));
            await writer.WriteKnownObjectAsync(PROMPT, binaryInputTemplate.Prompt, context);
        }
    }
}
