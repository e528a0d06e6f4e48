/*
 * Localized titles and descriptions for link errors: no access to the application, and a malformed
 * link.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Link;

public interface IApplicationLinkStrings : IStrings
{
    public string NoAccessToApplication { get; }
    public string NoAccessToApplicationDesc { get; }
    public string LinkIsMalformed { get; }
    public string LinkIsMalformedDesc { get; }
}
