/*
 * Adds a reset, an archive trigger and an archiving-in-progress check to IServerDataSource.
 */
namespace ElbeRix.Flow.Server.DataSource
{
    public interface IExtendedServerDataSource : IServerDataSource
    {
        void Reset();
        void Archive();
        bool IsArchiving();
    }
}
