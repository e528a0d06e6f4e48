/*
 * Gives access, refresh and identity tokens separate record types, so one cannot be passed where
 * another is expected.
 */
namespace Client.Core.Authentication;

public sealed record AccessToken(string Value);

public sealed record RefreshToken(string Value);

public sealed record IdentityToken(string Value);

public interface IInteractiveEncryptionService
{
    ValueTask<AccessToken> EncryptAsync(AccessToken accessToken, string encryptionKey);
}

public interface IExecutionTokenCacheCleaner
{
    void Clear();
}
