/*
 * Supplies translated labels for the date picker's next-month and previous-month controls, taken
 * from the translations given at construction.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public class DatePickerStrings : IDatePickerStrings
    {
        private readonly Translations _translations;

        public DatePickerStrings(Translations translations)
        {
            _translations = translations;
        }

        public String GoToNextDateMonthText => _translations.GoToNextDateMonthText;
        public String GoToPreviousDateMonthText => _translations.GoToPreviousDateMonthText;
    }
}
