/*
 * Routes JSON by exact runtime type. A fixed set of shared data types, and lists of them, go
 * through System.Text.Json with the JsonContext.Default serializer context. Every other type falls
 * back to the DefaultFastSerializer created in the constructor. The checks use type equality, so
 * derived types, arrays or other collection types take the default path. Deserialize and Serialize
 * repeat the same type list, so a type added to one must also be added to the other for data to
 * round-trip the same way.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework.Json;
using System.IO;
using System.Text.Json;

namespace ElbeRix.Flow.Client.SharedWebComponents;
public class FasterJsonSerializer : IFastSerializer
{
    private readonly IFastSerializer _defaultSerializer;

    public FasterJsonSerializer()
    {
        _defaultSerializer = new DefaultFastSerializer();
    }

    public object Deserialize(TextReader reader, Type type)
    {
        if (type == typeof(SharedServerInfo)
            || type == typeof(SharedSession)
            || type == typeof(SharedTheme)
            || type == typeof(List<SharedSuitcase>)
            || type == typeof(List<SharedExternalCredential>)
            || type == typeof(List<SharedConnectorAuthenticationInfo>)
            || type == typeof(List<SharedSuitcaseInstance>)
            || type == typeof(List<SharedMenuConfiguration>)
            || type == typeof(List<SharedExecutionSeed>)
            || type == typeof(List<SharedExecutionInfo>)
            || type == typeof(List<SharedMenuConfiguration>))
        {
            // Reads all remaining text into one string before parsing. The null-forgiving operator
            // lets a JSON "null" document come back as null despite the object return type.
            return JsonSerializer.Deserialize(reader.ReadToEnd(), type, JsonContext.Default)!;
        }

        return _defaultSerializer.Deserialize(reader, type);
    }

    public void Serialize(TextWriter writer, object value)
    {
        // The check uses the value's runtime type, not the declared one, and a null value throws
        // here.
        var type = value.GetType();
        if (type == typeof(SharedServerInfo)
            || type == typeof(SharedSession)
            || type == typeof(SharedTheme)
            || type == typeof(List<SharedSuitcase>)
            || type == typeof(List<SharedExternalCredential>)
            || type == typeof(List<SharedConnectorAuthenticationInfo>)
            || type == typeof(List<SharedSuitcaseInstance>)
            || type == typeof(List<SharedMenuConfiguration>)
            || type == typeof(List<SharedExecutionSeed>)
            || type == typeof(List<SharedExecutionInfo>)
            || type == typeof(List<SharedMenuConfiguration>))
        {
            // The value is serialized to a string first and then written to the writer in a single
            // call.
            writer.Write(JsonSerializer.Serialize(value, type, JsonContext.Default));
        }
        else
        {
            // A List<T> whose element type is not listed above is also handled here.
            _defaultSerializer.Serialize(writer, value);
        }
    }
}
