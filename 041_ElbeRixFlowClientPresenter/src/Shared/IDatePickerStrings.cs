/*
 * Labels for moving to the next or previous month.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IDatePickerStrings
    {
        string GoToNextDateMonthText { get; }
        string GoToPreviousDateMonthText { get; }
    }
}
