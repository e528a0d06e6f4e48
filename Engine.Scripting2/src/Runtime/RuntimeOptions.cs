using Engine.Scripting2.Runtime.Lib.Cryptography;
using Engine.Scripting2.Runtime.Lib.LocalStorage;

namespace Engine.Scripting2.Runtime;

/// <summary>
/// The host services that scripts run with. Each With method returns a changed copy.
/// </summary>
public sealed record RuntimeOptions
{
    public static RuntimeOptions Default { get; } = new();

    public ICryptographyProvider CryptographyProvider { get; private init; }

    public ILocalStorage LocalStorage { get; private init; }

    public RuntimeOptions WithCryptographyProvider(ICryptographyProvider cryptographyProvider)
        => this with { CryptographyProvider = cryptographyProvider };

    public RuntimeOptions WithLocalStorage(ILocalStorage localStorage) => this with { LocalStorage = localStorage };
}
