namespace Engine.Scripting2.Runtime.Lib.Cryptography;

/// <summary>
/// The cryptography that scripts use; hosts supply it through
/// <see cref="RuntimeOptions.WithCryptographyProvider"/>.
/// </summary>
public interface ICryptographyProvider;
