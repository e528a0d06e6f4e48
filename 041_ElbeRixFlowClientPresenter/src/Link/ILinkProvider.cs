/*
 * Provides the current link as an IMaybe and raises OnNewLink with later link events.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Link;

public interface ILinkProvider
{ 
    IMaybe<LinkEvent> GetLink();
    event EventHandler<LinkEvent> OnNewLink;
}
