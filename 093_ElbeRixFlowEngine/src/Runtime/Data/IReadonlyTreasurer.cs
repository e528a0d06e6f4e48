/*
 * Read-only access to a Treasure: open it as a stream, or check whether it is present.
 */
namespace ElbeRix.Flow.Engine.Runtime.Data;

public interface IReadonlyTreasurer
{
	Task<Stream> OpenTreasure(Treasure treasure);
	ValueTask<bool> ContainsTreasure(Treasure treasure);
}
