/*
 * Encrypts a string with AES through the Crypto helper, using the shared secret selected for
 * connector password encryption.
 */
using ElbeRix.Cryptography;
using ElbeRix.Flow.Server.DataSource.Crud.Impl;


namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public class ConnectorPasswordEncryptionService : IEncryptionService
    {
        public string Encrypt(string value)
        {
            return Crypto.EncryptStringAES(value, Crypto.GetSharedSecret(Crypto.SharedSecret.ConnectorPasswordEncryptionKey));
        }
    }
}
