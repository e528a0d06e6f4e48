/*
 * Holds at most one pending link. Setting a link stores it and raises OnNewLink. Both that event
 * and GetLink hand out a LinkEvent carrying a callback that empties the stored link, so the
 * consumer decides when the link is spent.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Link;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class LinkHandler : ILinkProvider, ILinkWriter
{
    private IMaybe<ILink> _link;

    public LinkHandler(IMaybe<ILink> link)
    {
        _link = link;
    }

    public LinkHandler()
    {
        _link = new None<ILink>();
    }

    public void SetLink(ILink link)
    {
        _link = link.ToSome();
        OnNewLink?.Invoke(this, new LinkEvent(link, ClearLink));
    }
    
    public event EventHandler<LinkEvent>? OnNewLink;


    public IMaybe<LinkEvent> GetLink()
    {
        return _link.Select(x => new LinkEvent(x, ClearLink));
    }

    private void ClearLink()
    {
        _link = new None<ILink>();
    }
}
