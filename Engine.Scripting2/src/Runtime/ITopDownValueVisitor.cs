using Engine.Scripting2.Typing;

namespace Engine.Scripting2.Runtime;

/// <summary>
/// One method per kind of value; records and sequences hand over their items unvisited, so the
/// visitor decides how to go down into them.
/// </summary>
public interface ITopDownValueVisitor<out T>
{
    T VisitNull();
    T Visit(decimal numeric);
    T Visit(string text);
    T Visit(bool boolean);
    T Visit(DateTimeOffset dateTime);

    /// <summary>
    /// A binary held in memory.
    /// </summary>
    T Visit(byte[] bytes);

    /// <summary>
    /// A binary held in a storage entry.
    /// </summary>
    T Visit(IStorageReader storageReader, StorageEntryId entryId, int length);

    T Visit(IReadOnlyDictionary<string, Value> record);

    /// <summary>
    /// A sequence whose items are produced as it is read.
    /// </summary>
    T Visit(IAsyncEnumerable<Value> sequence, Tau elementType);

    T Visit(IReadOnlyList<Value> sequence, Tau elementType);
    T Visit(IFunctionImplementation function);
}
