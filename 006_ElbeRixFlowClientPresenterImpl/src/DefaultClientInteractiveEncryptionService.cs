/*
 * Encrypts an access token by hybrid encryption. The UTF-8 token is encrypted with a freshly
 * generated AES-256 key in CBC mode with PKCS7 padding and a random 16-byte IV. The key and the IV
 * are then each encrypted with the given RSA public key using OAEP with SHA-1. The output is three
 * Base64 parts joined by semicolons, in the order ciphertext;key;IV.
 */
using System.Security.Cryptography;
using System.Text;
using Client.Core.Authentication;
using Client.Core.Login;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class DefaultClientInteractiveEncryptionService : IInteractiveEncryptionService
{
  public ValueTask<AccessToken> EncryptAsync(AccessToken accessToken, string encryptionKey)
  {
    using var rsa = ImportRsaPublicKey(encryptionKey);

    var iv = GenerateRandomBytes(16);
    using var aes = Aes.Create();
    aes.KeySize = 256;
    aes.Mode = CipherMode.CBC;
    aes.Padding = PaddingMode.PKCS7;
    aes.IV = iv;
    
    aes.GenerateKey();
    var symmetricPassPhrase = aes.Key;
    
    var originalStringBytes = new UTF8Encoding().GetBytes(accessToken.Value);
    using var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
    // PKCS7 always pads up to a whole 16-byte block, so a 30-byte token gives 32 bytes of
    // ciphertext and a 32-byte token gives 48.
    var encryptedString = encryptor.TransformFinalBlock(originalStringBytes, 0, originalStringBytes.Length);

    var encryptedKey = rsa.Encrypt(symmetricPassPhrase, RSAEncryptionPadding.OaepSHA1);
    var encryptedInitVector = rsa.Encrypt(iv, RSAEncryptionPadding.OaepSHA1);

    return new ValueTask<AccessToken>(new AccessToken($"{Convert.ToBase64String(encryptedString)};{Convert.ToBase64String(encryptedKey)};{Convert.ToBase64String(encryptedInitVector)}"));
  }

  private static RSA ImportRsaPublicKey(string pem)
  {
    // Removes the PEM header, footer and line breaks, leaving the Base64 of a DER
    // SubjectPublicKeyInfo that the next lines import.
    var pkcs8Bytes = Convert.FromBase64String(pem
      .Replace("-----BEGIN PUBLIC KEY-----", "")
      .Replace("-----END PUBLIC KEY-----", "")
      .Replace("\n", "")
      .Replace("\r", ""));

    var rsa = RSA.Create();
    rsa.ImportSubjectPublicKeyInfo(pkcs8Bytes, out _);

    return rsa;
  }

  private static byte[] GenerateRandomBytes(int length)
  {
    var randomBytes = new byte[length];
    using var rng = RandomNumberGenerator.Create();
    // Fills the buffer from a cryptographic random number generator; used here for the IV.
    rng.GetBytes(randomBytes);
    return randomBytes;
  }
}
