/*
 * Supplies translated texts for relative dates and for the date selection controls. It reads from
 * the Translations instance fixed at construction, so later language changes do not reach it.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public class DateTimeStrings : IDateTimeStrings
    {
        private readonly Translations _translations;

        public DateTimeStrings(Translations translations)
        {
            _translations = translations;
        }

        public String Today => _translations.Today;
        public String Yesterday => _translations.Yesterday;
        public String DaysAgo => _translations.DaysAgo;
        public String Clear => _translations.Clear;
        public String SelectionHint => _translations.SelectionHint;
    }
}
