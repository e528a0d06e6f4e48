/*
 * Exposes per-app pinned paths from client state and forwards pin and unpin requests to the state
 * writer.
 */
using Client.Core;
using Client.Core.Execution;
using Client.Glossary;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution;

public class PinnedPathCache : IPinnedPathCache
{
    private readonly IClientStateReader _reader;
    private readonly IClientStateWriter _writer;

    public PinnedPathCache(IClientStateReader reader, IClientStateWriter writer)
    {
        _reader = reader;
        _writer = writer;
    }

    public IMaybe<List<PinPath>> GetPinnedPaths(AppId appId)
    {
        // An app with no entry gives No rather than an empty list.
        if (!_reader.GetState().PinnedPaths.TryGetValue(appId, out var pinnedPaths))
            return Actually.No<List<PinPath>>();

        // ToList hands back a new list, so adding or removing items does not touch the collection
        // held in state.
        return Actually.Yes(pinnedPaths.ToList());
    }

    public Task PinPath(AppId appId, PinPath path)
    {
        return _writer.PinPath(appId, path);
    }

    public Task UnpinPath(AppId appId, PinPath path)
    {
        return _writer.UnpinPath(appId, path);
    }
}
