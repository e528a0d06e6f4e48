/*
 * Turns link components into a link, returning an empty maybe if none results.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Links;

public interface ILinkFactory
{
    IMaybe<ILink> Build(LinkComponents linkComponents);
}
