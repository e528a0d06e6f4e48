/*
 * Writes a FormatTextTemplate as JSON behind a version tag, using the short property names t, f
 * and fs, and reads it back. ToJson writes the tag first; FromJson reads it, hands version 1 to
 * FromJsonV1 and throws UnsupportedContractVersionException for any other tag.
 */
using System.Runtime.CompilerServices;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Text.TypeConverters;

public class FormatTextTemplateTypeConverter : IJsonTypeConverter
{
    private const int Version = 1;
    private const string TextProperty = "t";
    private const string FontSizingProperty = "f";
    private const string FontStylingProperty = "fs";

    public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
    {
        int version = reader.ReadVersionTag();
        return version switch
        {
            Version => FromJsonV1(reader, context),
            _ => throw new UnsupportedContractVersionException(Version, version)
        };
    }

    private static async ValueTask<ITypeConvertable> FromJsonV1(
        IJsonReader reader,
        PackingContext context)
    {
        // A missing text falls back to TemplateString.Empty and a missing styling to 0, the enum's
        // zero value. Sizing is stored as the enum member's name rather than its number.
        return new FormatTextTemplate(
            await reader.ReadKnownObject<TemplateString>(TextProperty, context) ?? TemplateString.Empty,
            reader.ReadStringProperty(FontSizingProperty).ToEnum<FontSizing>(),
            (FontStyling) (reader.ReadIntProperty(FontStylingProperty) ?? 0));
    }

    public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
    {
        // The cast throws if any type other than FormatTextTemplate is passed in.
        var formatTextTemplate = (FormatTextTemplate) canBeParsed;

        writer.WriteVersionTag(Version);
        await writer.WriteKnownObjectAsync(TextProperty, formatTextTemplate.TextTemplate, context);
        writer.WriteStringProperty(FontSizingProperty, formatTextTemplate.FontSizing.ToString());
        writer.WriteIntProperty(FontStylingProperty, (int) formatTextTemplate.FontStyling);
    }
}
