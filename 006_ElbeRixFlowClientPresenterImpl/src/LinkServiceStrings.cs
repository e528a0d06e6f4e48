using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    /// <summary>The link service's texts from the shared translations.</summary>
    public class LinkServiceStrings(Translations translations) : ILinkServiceStrings
    {
        public string InvalidUri => translations.InvalidUri;
    }
}
