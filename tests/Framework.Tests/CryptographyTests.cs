/*
 * Round-trips a non-ASCII string through the AES helpers, checks that a different secret does not
 * recover the text, and checks that a hash verifies only its exact text, with case counting.
 */
using ElbeRix.Cryptography;

namespace Framework.Tests;

public class CryptographyTests
{
    [Fact]
    public void AesEncryptThenDecryptReturnsPlainText()
    {
        var cipher = Crypto.EncryptStringAES("Grüße, 42", "my secret");

        Assert.NotEqual("Grüße, 42", cipher);
        Assert.Equal("Grüße, 42", Crypto.DecryptStringAES(cipher, "my secret"));
    }

    [Fact]
    public void WrongSecretDoesNotRecoverPlainText()
    {
        var cipher = Crypto.EncryptStringAES("Grüße, 42", "my secret");

        // The assert passes on null as well as on a wrong text, as long as the result is not the
        // plain text.
        Assert.NotEqual("Grüße, 42", Crypto.DecryptStringAESOrNull(cipher, "other secret"));
    }

    [Fact]
    public void HashVerifiesOnlyItsOwnText()
    {
        var hash = HashProvider.ComputeHash("password");

        Assert.True(HashProvider.VerifyHash("password", hash));
        Assert.False(HashProvider.VerifyHash("Password", hash));
    }
}
