/*
 * Supplies the content view's paused, back and inbox-count labels by reading the matching
 * properties of the injected Translations on each access rather than copying them at construction.
 */
using ElbeRix.Flow.Client.Presenter.Home.Package;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home;

public class ContentViewStrings : IContentViewStrings
{
    private readonly Translations _translations;

    public ContentViewStrings(Translations translations)
    {
        _translations = translations;
    }

    public string Paused => _translations.Paused;

    public string Back => _translations.Back;

    public string NbrOfInboxItemsMaxCount => _translations.NbrOfInboxItemsMaxCount;
}
