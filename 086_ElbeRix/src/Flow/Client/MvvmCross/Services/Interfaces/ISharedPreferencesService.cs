/*
 * Stores and reads string and bool values by key; the bool read takes a default value.
 */
namespace ElbeRix.Flow.Client.MvvmCross.Services.Interfaces
{
    public interface ISharedPreferencesService
    {
        void PutSharedString(string key, string value);
        string GetSharedString(string key);
        void PutSharedBool(string key, bool vale);
        bool GetSharedBool(string key, bool defaultValue);
    }
}
