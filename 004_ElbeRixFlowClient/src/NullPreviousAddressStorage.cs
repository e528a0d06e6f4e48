/*
 * Server address storage that keeps nothing: Get always returns an empty maybe, and Put discards
 * the address.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client
{
    public class NullPreviousAddressStorage : IPreviousServerAddressStorage
    {
        public IMaybe<string> Get()
        {
            return Actually.No<string>();
        }

        public void Put(string address)
        {
        }
    }
}
