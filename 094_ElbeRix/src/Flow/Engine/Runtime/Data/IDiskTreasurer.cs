/*
 * Treasurer that can also map a treasure to a file path, optionally creating the directory.
 */
namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface IDiskTreasurer : ITreasurer
    {
        string GetPath(Treasure treasure, bool createDirectory);
        bool CanGetPaths();
    }

}
