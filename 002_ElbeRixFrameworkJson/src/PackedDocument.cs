using System.Text;
using Newtonsoft.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Framework.Json;

public static class PackedDocument
{
    /// <summary>
    /// Every document must begin with this character before the JSON body; any other first
    /// character is treated as corruption.
    /// </summary>
    const char Marker = '@';

    public delegate ValueTask<T> ReadRoot<T>(string typeName, IJsonReader reader, PackingContext context);

    public static async ValueTask<T> Read<T>(Stream stream, Encoding encoding, PackingContext context, ReadRoot<T> readRoot)
    {
        using var textReader = new StreamReader(stream, encoding);
        // Consumes exactly one character, so the JSON reader below starts right after the marker;
        // an empty stream yields -1 and fails the check.
        var marker = textReader.Read();
        if (marker != Marker)
            throw new ProgrammerSanityException("The application you're trying to open was stored in a corrupted state. Please log out and log in again");

        return await Read(textReader, context, readRoot);
    }

    public static async ValueTask<T> Read<T>(TextReader textReader, PackingContext context, ReadRoot<T> readRoot)
    {
#if NETFRAMEWORK
        using var jsonReader = new JsonTextReader(textReader); // Json.NET's net45 build has no DisposeAsync
#else
        await using var jsonReader = new JsonTextReader(textReader);
#endif

        var reader = new Json.Manual.PackedJsonReader(jsonReader);

        // The root must be a JSON object whose type field comes first; the caller reads the
        // remaining fields, then the object must close.
        reader.Tokens.ReadStartObject();
        var typeName = reader.ReadTypeField();
        if (string.IsNullOrEmpty(typeName))
            throw new ProgrammerSanityException("Type field is missing in JSON, expected to never be null or empty.");

        var result = await readRoot(typeName, reader, context);

        reader.Tokens.ReadEndObject();

        return result;
    }
}
