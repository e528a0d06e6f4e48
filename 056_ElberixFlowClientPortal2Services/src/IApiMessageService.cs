/*
 * Contract for the compress, decompress, encrypt and decrypt operations that ApiMessageService
 * implements.
 */
namespace Elberix.Flow.Client.Portal2.Services.ApiMessage
{
    public interface IApiMessageService
    {
        string Compress(string s);
        string Decompress(string s);
        string Encrypt(string s);
        string Decrypt(string s);
    }
}
