/*
 * Stores a link through SetLink, taking any ILink.
 */
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Presenter.Link;

public interface ILinkWriter
{
    void SetLink(ILink link);
}
