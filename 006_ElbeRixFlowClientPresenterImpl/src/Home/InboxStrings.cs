/*
 * Supplies the inbox screen's labels by reading each one from the injected Translations on every
 * access. Several labels differ in name from their source, such as DateText from Date and
 * NoLongerExistError from InboxNoLongerAvailable.
 */
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home
{
    public class InboxStrings : IInboxStrings
    {
        private readonly Translations _translations;


        public InboxStrings(Translations translations)
        {
            _translations = translations;
        }


        public string DateText => _translations.Date;


        public string FavsText => _translations.Favs;


        public string PrioText => _translations.Prio;


        public string SearchHint => _translations.Search;


        public string Paused => _translations.Paused;


        public string Finished => _translations.Finished;


        public string NoLongerExistError => _translations.InboxNoLongerAvailable;
    }
}
