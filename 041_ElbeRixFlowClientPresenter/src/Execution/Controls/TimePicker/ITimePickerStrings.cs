/*
 * Translated clear, cancel and OK texts of the time picker.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;

public interface ITimePickerStrings : IStrings
{

    string Clear { get; }

    string Cancel { get; }

    string OK { get; }

}
