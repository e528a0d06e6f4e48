/*
 * Supplies the calendar control's labels by reading each one, on every property access, from the
 * single Translations instance kept since construction.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings
{
    public class CalendarStrings : ICalendarStrings
    {
        private readonly Translations _translations;

        public CalendarStrings(Translations translations)
        {
            _translations = translations;
        }

        /// <summary>
        /// The new-entry label comes from the PlusNew translation; each of the other four members
        /// reads the translation of the same name.
        /// </summary>
        public string NewEntryText => _translations.PlusNew;
        public string DeleteRow => _translations.DeleteRow;
        public string Delete => _translations.Delete;
        public string Cancel => _translations.Cancel;
        public string ConfirmDeleteRow => _translations.ConfirmDeleteRow;
    }
}
