/*
 * Forwards the date picker's next-month and previous-month texts from Translations, reading them
 * on each access.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings;
public class DatePickerStrings(Translations translations) : IDatePickerStrings
{
    public string GoToNextDateMonthText => translations.GoToNextDateMonthText;
    public string GoToPreviousDateMonthText => translations.GoToPreviousDateMonthText;
}
