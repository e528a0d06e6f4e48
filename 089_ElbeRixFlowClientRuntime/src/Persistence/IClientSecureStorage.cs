/*
 * String key-value store with async add and delete, but synchronous existence checks and reads.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Persistence
{
    public interface IClientSecureStorage
    {
        ValueTask DeleteEntry(string id);
        bool HasEntry(string id);
        ValueTask AddEntry(string id, string value);
        string ReadEntry(string id);
    }
}
