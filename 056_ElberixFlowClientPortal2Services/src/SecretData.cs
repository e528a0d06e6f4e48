/*
 * Holds one settable string, Data, with no validation or other behaviour.
 */
namespace Elberix.Flow.Client.Portal2.Services.ApiMessage
{
    public class SecretData
    {
        public string Data { get; set; }
    }
}
