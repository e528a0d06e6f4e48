/*
 * Converts between JSON strings and objects, typed generically when deserializing.
 */
namespace Elberix.Flow.Client.Portal2.Misc.NcJsonConverter
{
    public interface INcJsonConverter
    {
        T DeserializeObject<T>(string obj);
        string SerializeObject(object obj);
    }
}
