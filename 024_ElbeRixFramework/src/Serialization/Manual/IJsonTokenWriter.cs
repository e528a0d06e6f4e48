namespace ElbeRix.Framework.Serialization.Manual;

/// <summary>
/// Abstraction over a JSON token emitter.
/// </summary>
public interface IJsonTokenWriter
{
    /// <summary>Writes the start of a JSON object ({).</summary>
    void WriteStartObject();

    /// <summary>Writes the end of a JSON object (}).</summary>
    void WriteEndObject();

    /// <summary>Writes the start of a JSON array ([).</summary>
    void WriteStartArray();

    /// <summary>Writes the end of a JSON array (]).</summary>
    void WriteEndArray();

    /// <summary>Writes a property name token inside an object.</summary>
    void WritePropertyName(string name);

    /// <summary>Writes the JSON null literal.</summary>
    void WriteNull();
}
