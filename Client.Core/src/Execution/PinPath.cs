using Client.Glossary;
using ElbeRix.Framework.Util;

namespace Client.Core.Execution;

/// <summary>A pinned variable: its name under its parent's path (none at the top).</summary>
public sealed record PinPath(PinPath? Parent, string Name);

public interface IPinnedPathCache
{
    IMaybe<List<PinPath>> GetPinnedPaths(AppId appId);
    Task PinPath(AppId appId, PinPath path);
    Task UnpinPath(AppId appId, PinPath path);
}
