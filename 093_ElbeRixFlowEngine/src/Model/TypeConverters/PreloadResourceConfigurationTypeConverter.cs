/*
 * Converts PreloadResourceConfiguration to and from JSON using short property keys behind a
 * version tag. Writing always produces version 3. Reading dispatches on the stored tag to a
 * version 2 or version 3 reader, and any other tag throws UnsupportedContractVersionException.
 * Version 2 data lacks expiration settings, so defaults fill them in.
 */
using Client.Glossary;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.TypeConverters;

public class PreloadResourceConfigurationTypeConverter : IJsonTypeConverter
{
    /// <summary>
    /// Written by ToJson, and reported as the expected version when an unsupported tag is read.
    /// </summary>
    const int Version = 3;

    const string PreloadNameName = "n";
    const string PreloadResourceIdentityName = "s";
    /// <summary>
    /// Present only in version 2 data, where it is read and discarded.
    /// </summary>
    const string PreloadResourceVersionName = "sv";
    const string PreloadResourceTargetVariableName = "stv";
    const string PreloadExpirationTypeName = "set";
    const string PreloadExpirationTimeMsName = "setm";
    const string PreloadAllowExpiredDataName = "saed";

    public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
    {
        int version = reader.ReadVersionTag();

        return version switch
        {
            2 => FromJsonV2(reader),
            3 => FromJsonV3(reader),
            _ => throw new UnsupportedContractVersionException(Version, version)
        };
    }

    /// <summary>
    /// Version 2 has no expiration fields, so fixed defaults apply: TimePast, seven days, and
    /// expired data allowed.
    /// </summary>
    static ValueTask<ITypeConvertable> FromJsonV2(IJsonReader reader)
    {
        string preloadName = reader.ReadStringProperty(PreloadNameName);

        // The identity string must parse as a Guid, or Guid.Parse throws.
        AppId componentId = new(Guid.Parse(reader.ReadStringProperty(PreloadResourceIdentityName)));

        // Read and thrown away; no configuration field holds it.
        string _ = reader.ReadStringProperty(PreloadResourceVersionName);
        string variableName = reader.ReadStringProperty(PreloadResourceTargetVariableName);

        return ValueTask.FromResult<ITypeConvertable>(new PreloadResourceConfiguration(
            preloadName,
            componentId,
            variableName,
            PreloadExpirationType.TimePast,
            TimeSpan.FromDays(7),
            true));
    }

    static ValueTask<ITypeConvertable> FromJsonV3(IJsonReader reader)
    {
        string preloadName = reader.ReadStringProperty(PreloadNameName);

        AppId componentId = new(Guid.Parse(reader.ReadStringProperty(PreloadResourceIdentityName)));
        string variableName = reader.ReadStringProperty(PreloadResourceTargetVariableName);
        // Expects the enum member name as ToJson writes it, for example "TimePast". An unknown
        // name makes Enum.Parse throw.
        PreloadExpirationType preloadExpirationType =
            Enum.Parse<PreloadExpirationType>(reader.ReadStringProperty(PreloadExpirationTypeName));

        // An unparseable time string yields TimeSpan.Zero rather than an error. For example,
        // "604800000" parses to 604800000 ms, which is seven days.
        var timeMs = long.TryParse(reader.ReadStringProperty(PreloadExpirationTimeMsName), out var ms) ? ms : (long?)null;
        var expirationTime = timeMs is null ? TimeSpan.Zero : TimeSpan.FromMilliseconds(timeMs.Value);

        bool allowExpiredData = reader.ReadBoolProperty(PreloadAllowExpiredDataName);

        return ValueTask.FromResult<ITypeConvertable>(new PreloadResourceConfiguration(
            preloadName,
            componentId,
            variableName,
            preloadExpirationType,
            expirationTime,
            allowExpiredData));
    }

    public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
    {
        var config = (PreloadResourceConfiguration)canBeParsed;

        writer.WriteVersionTag(Version);
        writer.WriteStringProperty(PreloadNameName, config.Name);
        writer.WriteStringProperty(PreloadResourceIdentityName, config.ComponentId.ToString());
        writer.WriteStringProperty(PreloadResourceTargetVariableName, config.VariableName);
        writer.WriteStringProperty(PreloadExpirationTypeName, config.PreloadExpirationType.ToString());
        // The long cast truncates fractional milliseconds, so 1.5 ms is written as "1".
        writer.WriteStringProperty(PreloadExpirationTimeMsName, ((long)config.ExpirationTime.TotalMilliseconds).ToString());
        writer.WriteBoolProperty(PreloadAllowExpiredDataName, config.AllowExpired);

        return ValueTask.CompletedTask;
    }
}
