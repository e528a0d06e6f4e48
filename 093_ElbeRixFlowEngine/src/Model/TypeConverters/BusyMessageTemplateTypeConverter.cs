/*
 * Serializes a BusyMessageTemplate as a version tag followed by its message template under the key
 * "m", and reads the two back in the same order.
 */
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters;

public class BusyMessageTemplateTypeConverter : IJsonTypeConverter
{
    const int Version = 1;

    const string MessageName = "m";

    public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
    {
        reader.AssertVersionTag(Version);

        // A null read result becomes TemplateString.Empty, so the rebuilt template never holds a
        // null message.
        var message = await reader.ReadKnownObject<TemplateString>(MessageName, context) ?? TemplateString.Empty;

        return new BusyMessageTemplate(message);
    }

    public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
    {
        var message = (BusyMessageTemplate)canBeParsed;

        writer.WriteVersionTag(Version);

        await writer.WriteKnownObjectAsync(MessageName, message.Message, context);
    }
}
