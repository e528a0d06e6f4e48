using Client.Core.Execution;
using Client.Glossary;

namespace Client.Core;

/// <summary>What the client keeps for the signed-in environment: pinned variable paths and component scripts per app.</summary>
public sealed record ClientState(IReadOnlyDictionary<AppId, List<PinPath>> PinnedPaths, IReadOnlyDictionary<AppId, string> ComponentScripts);

public interface IClientStateReader
{
    ClientState GetState();
}

public interface IClientStateWriter
{
    Task PinPath(AppId appId, PinPath path);
    Task UnpinPath(AppId appId, PinPath path);
    Task SetComponentScript(AppId appId, string script);
}
