/*
 * Exception signaling expiry, carrying a flag that says whether callers may ignore it.
 */
namespace ElbeRix.Framework;

public class ResourceExpiredException : Exception
{
    public bool IsIgnorable { get; }

    public ResourceExpiredException(bool isIgnorable, string message)
        : base(message)
    {
        IsIgnorable = isIgnorable;
    }
}
