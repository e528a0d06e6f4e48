/*
 * Handles a URI string according to its LinkType.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ILinkHandlingService
    {
        void HandleLink(string uri, LinkType type);
    }
}
