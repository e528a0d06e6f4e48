/*
 * Converts a CheckpointStep to and from JSON as a version tag, the localized title and text as
 * nested known objects, and then a parent section with the shared single-connection step data.
 * FromJson reads title, text and parent in the same order ToJson writes them, and wraps them in a
 * CheckpointStepContainer that the CheckpointStep constructor takes along with the packing
 * context.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Flow.Engine.Model.TypeConverters
{    
    public class CheckpointStepTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        /// <summary>
        /// Property keys are short codes, and the text uses "tt" so it does not clash with the
        /// title's "t".
        /// </summary>
        private const string TEXT_NAME = "tt";
        private const string TITLE_NAME = "t";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var title = await reader.ReadKnownObject<Text.LocalizedTemplateString>(TITLE_NAME, context);
            var text = await reader.ReadKnownObject<Text.LocalizedTemplateString>(TEXT_NAME, context);

            var parent = await reader.ReadParentAsync(() => new SingleConnectionStepAbstractConverter().FromJson(reader, context));
            var container = new CheckpointStepContainer(title, text, parent);
            return new CheckpointStep(container, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var step = (CheckpointStep)canBeParsed;
            writer.WriteVersionTag(VERSION);

            await writer.WriteKnownObjectAsync(TITLE_NAME, step.Title, context);
            await writer.WriteKnownObjectAsync(TEXT_NAME, step.Text, context);

            await writer.WriteParentAsync(() => new SingleConnectionStepAbstractConverter().ToJson(step, writer, context));
        }
    }    
}
