/*
 * Converts a signature item (a file reference value and a prompt) to and from version 1 JSON. The
 * input-interaction fields go in a parent block through InputInteractionItemAbstractConverter. The
 * file reference is read and written through the async known-object helpers, which is why both
 * methods are async while the rest of the work is synchronous.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class SignatureItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const String VALUE_NAME = "v";
        private const String PROMPT_NAME = "p";

        /// <summary>
        /// The awaited file reference is the first constructor argument, so it completes before the
        /// prompt and the parent block are read. This keeps the order ToJson writes.
        /// </summary>
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return new SignatureItem(
                new SignatureItemContainer(
                    await reader.ReadKnownObject<FileReference>(VALUE_NAME, context),
                    reader.ReadStringProperty(PROMPT_NAME),
                    reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))),
                context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var signatureItem = (SignatureItem)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(VALUE_NAME, signatureItem.Value, context);
            writer.WriteStringProperty(PROMPT_NAME, signatureItem.Prompt);
            writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(signatureItem, writer, context));
        }
    }
}
