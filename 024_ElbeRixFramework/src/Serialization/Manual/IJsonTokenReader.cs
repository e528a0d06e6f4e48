namespace ElbeRix.Framework.Serialization.Manual;

/// <summary>
/// Abstraction over a JSON tokenizer that advances one token at a time.
/// </summary>
public interface IJsonTokenReader
{
    /// <summary>Reads the start of a JSON object.</summary>
    void ReadStartObject();

    /// <summary>Reads the start of a JSON object; returns false on JSON null.</summary>
    bool ReadStartObjectOrNull();

    /// <summary>Reads the start of a JSON array; returns false on JSON null.</summary>
    bool ReadStartArrayOrNull();

    /// <summary>Reads the start of a JSON object; returns false at the end of an array.</summary>
    bool ReadStartObjectOrEndArray();

    /// <summary>Reads a property name; returns null at the end of an object.</summary>
    string? ReadPropertyNameOrEndObject();

    /// <summary>Reads the end of a JSON object.</summary>
    void ReadEndObject();

    /// <summary>
    /// Reads a property name equal to <paramref name="name"/>.
    /// </summary>
    void ReadPropertyName(string name);
}
