/*
 * Saves a server address and reads it back as a maybe value, which may be empty.
 */
namespace ElbeRix.Flow.Client
{
    using Framework.Util;

    public interface IPreviousServerAddressStorage
    {
        IMaybe<string> Get();

        void Put(string address);
    }
}
