/*
 * Declares copying data in from, or out to, a given ICrudStore.
 */
using ElbeRix.Flow.Server.DataSource.Crud;

namespace ElbeRix.Flow.Server.DataSource
{
    public interface ICanBackup
    {
        void ReadFromStore(ICrudStore store);

        void WriteToStore(ICrudStore store);
    }
}
