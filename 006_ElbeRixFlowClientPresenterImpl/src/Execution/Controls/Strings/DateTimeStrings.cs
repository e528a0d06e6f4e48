/*
 * Exposes relative-day words, a clear label, selection texts and an invalid-format message, each
 * read from the same-named Translations member on every access.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings;
public class DateTimeStrings(Translations translations) : IDateTimeStrings
{
    public string Today => translations.Today;
    public string Yesterday => translations.Yesterday;
    public string DaysAgo => translations.DaysAgo;
    public string Clear => translations.Clear;
    public string SelectedDateText => translations.SelectedDateText;
    public string SelectionHint => translations.SelectionHint;
    public string InvalidDateFormat => translations.InvalidDateFormat;
}
