/*
 * Reads a time picker's string value, prompt and empty permission.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;

public interface ITimePickerQuerist
{
    string Value();
    string Prompt();
    bool AllowEmpty();
}
