/*
 * Pairs string hashing and hash verification with keyed AES encryption and decryption of strings.
 */
namespace ElbeRix.Framework.DotNet.Utilities
{
    public interface IStringEncrypterAndHasher
    {
        string ComputeHash(string key);
        bool VerifyHash(string key, string hashedKey);
        string AESEncryptString(string stringer, string key);
        string AESDecryptString(string stringer, string key);
    }
}
