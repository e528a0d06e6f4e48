/*
 * Supplies the label used for a control that is not supported.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IUnsupportedControlStrings
    {
        string UnsupportedControl { get; }
    }
}
