/*
 * Adapts a general ISerializer to ICrudStoreSerializer by passing Deserialize and Serialize calls
 * unchanged to the wrapped serializer, which CrudSqliteDataSource supplies as a JSON serializer.
 */
using ElbeRix.Flow.Server.DataSource.Crud;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.DataSource.FileBased.Crud
{
    internal class CrudStoreSerializer : ICrudStoreSerializer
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
