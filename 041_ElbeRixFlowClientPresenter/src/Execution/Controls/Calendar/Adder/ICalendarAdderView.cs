/*
 * The view takes its text at setup, an enabled flag when started, and later updates to that flag.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.Adder
{
    public interface ICalendarAdderView
    {
        void Initialize(string text);
        void Started(bool enabled);
        void UpdateEnabledness(bool enabled);
    }
}
