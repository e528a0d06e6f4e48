namespace Engine.Scripting2.Typing.Types;

/// <summary>
/// The members of a record type.
/// </summary>
public interface IComplexContents
{
    IReadOnlyDictionary<string, Tau> Members { get; }

    /// <summary>
    /// An optional member may be missing from a value of the record type.
    /// </summary>
    bool IsOptional(string member);
}
