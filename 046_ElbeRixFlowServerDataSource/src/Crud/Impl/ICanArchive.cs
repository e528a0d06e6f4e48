/*
 * Declares an Archive operation bounded by an integer limit argument.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud.Impl
{
    public interface ICanArchive
    {
        void Archive(int limit);
    }
}
