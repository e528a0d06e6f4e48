/*
 * Declares a string round trip: serialize any object, then deserialize to a requested type.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public interface ICrudStoreSerializer
    {
        string Serialize(object obj);

        T Deserialize<T>(string data);
    }
}
