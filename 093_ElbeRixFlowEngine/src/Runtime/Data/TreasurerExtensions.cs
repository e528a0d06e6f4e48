using Client.Glossary;

namespace ElbeRix.Flow.Engine.Runtime.Data;

public static class TreasurerExtensions
{
    /// <summary>
    /// Saves the treasure under a new random id. Use the other overload when the id must be chosen
    /// by the caller.
    /// </summary>
    public static Task<Treasure> SaveTreasure(this ITreasurer treasurer, Func<Stream, ValueTask> writer)
    {
        return treasurer.SaveTreasure(writer, new TreasureId(Guid.NewGuid()));
    }
    
    /// <summary>
    /// Opens the specified treasure for reading.
    /// </summary>
    /// <param name="treasurer">The service providing access to treasures.</param>
    /// <param name="id">The unique identifier of the treasure to open.</param>
    /// <returns>
    /// A task that represents the asynchronous operation.
    /// The task result contains a <see cref="Stream"/> that provides read access to the treasure content.
    /// </returns>
    public static Task<Stream> OpenTreasure(this ITreasurer treasurer, TreasureId id)
    {
        // Wraps the id in a Treasure so the call goes to the instance method
        // OpenTreasure(Treasure).
        return treasurer.OpenTreasure(new Treasure(id));
    }
}
