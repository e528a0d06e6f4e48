/*
 * Sets a time picker's value as a string.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;

public interface ITimePickerMutator
{
    void SetValue(string value);
}
