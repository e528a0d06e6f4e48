/*
 * Opens an ISQLiteConnection asynchronously for the database at a given disk path.
 */
using ElbeRix.Framework.Storage;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform
{
    public interface ISQLitePlatform
    {
        ValueTask<ISQLiteConnection> Connect(IDiskPath diskPath);
    }
}
