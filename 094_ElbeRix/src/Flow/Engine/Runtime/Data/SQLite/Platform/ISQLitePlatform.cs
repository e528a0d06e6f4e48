/*
 * Entry point that opens a SQLite connection for a database path.
 */
namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform
{
    public interface ISQLitePlatform
    {
        ISQLiteConnection Connect(string path);
    }
}
