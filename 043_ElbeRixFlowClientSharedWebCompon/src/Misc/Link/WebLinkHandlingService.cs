/*
 * Hands out a pending execution web link only when a runtime session can be read, and clears the
 * shared link state when it does.
 */
using ElbeRix.Flow.Client.Presenter.Impl;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;

public class WebLinkHandlingService: IWebLinkHandlingService
{
    private readonly IApplicationStateReader _applicationStateReader;
    private readonly WebLinkState _webLinkState;

    public WebLinkHandlingService(IApplicationStateReader applicationStateReader, WebLinkState webLinkState)
    {
        _applicationStateReader = applicationStateReader;
        _webLinkState = webLinkState;
    }

    public IMaybe<WebLinkInfo> GetWebLinkInfo()
    {
        // Without a session the link stays stored, so a later call can still return it.
        if (!_webLinkState.ExecutionWebLink.TryGetValue(out var ewl)
            || !_applicationStateReader.ReadRuntimeSession().TryGetValue(out _))
            return Actually.No<WebLinkInfo>();
        
        // Clearing before returning means each stored link comes back only once.
        _webLinkState.Clear();
        return new WebLinkInfo(ewl.WorkflowId, ewl.Record).ToSome();
    }
}
