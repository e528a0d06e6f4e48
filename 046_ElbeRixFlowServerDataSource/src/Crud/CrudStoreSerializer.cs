/*
 * Adapts the injected framework ISerializer to the CRUD store serializer interface, forwarding
 * Serialize and Deserialize calls unchanged.
 */
using ElbeRix.Framework.Serialization;


namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public class CrudStoreSerializer : ICrudStoreSerializer
    {
        public CrudStoreSerializer(ISerializer serializer)
        {
            Serializer = serializer;
        }

        private ISerializer Serializer { get; }

        public T Deserialize<T>(string data)
        {
            return Serializer.Deserialize<T>(data);
        }

        public string Serialize(object obj)
        {
            return Serializer.Serialize(obj);
        }
    }
}
