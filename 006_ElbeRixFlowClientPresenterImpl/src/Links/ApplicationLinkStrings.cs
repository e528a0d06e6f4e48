/*
 * Exposes the four translated dialog texts used by the link service, a title and a description
 * each for missing access and for a malformed link, read from the injected translations on every
 * access.
 */
using ElbeRix.Flow.Client.Presenter.Link;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Links;

public class ApplicationLinkStrings(Translations translations) : IApplicationLinkStrings
{
    public string NoAccessToApplication => translations.NoAccessToApplication;
    public string NoAccessToApplicationDesc => translations.NoAccessToApplicationDesc;
    public string LinkIsMalformed => translations.LinkIsMalformed;
    public string LinkIsMalformedDesc => translations.LinkIsMalformedDesc;
}
