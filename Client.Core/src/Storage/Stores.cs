/*
 * Declares the local stores that can be cleared; IInboxStorage declares no members of its own.
 */
namespace Client.Core.Storage;

/// <summary>The local stores a sign-out empties.</summary>
public interface IPreloadStorageProvider
{
    ValueTask Clear();
}

public interface ITreasureVaultProvider
{
    void ClearVaults();
}

public interface ILibraryItemStorage
{
    ValueTask Clear();
}

public interface IInboxStorage;

public interface IInboxStorageWriter
{
    ValueTask Clear();
}
