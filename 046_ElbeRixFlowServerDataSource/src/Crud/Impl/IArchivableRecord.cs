/*
 * Marks a record type that exposes a read-only IsArchive flag.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud.Impl
{
    public interface IArchivableRecord
    {
        bool IsArchive { get; }
    }
}
