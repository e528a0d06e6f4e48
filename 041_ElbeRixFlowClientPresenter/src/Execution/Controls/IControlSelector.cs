/*
 * Passes an IControlMapper<T> to the control and returns the T that results.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IControlSelector
    {
        T Select<T>(IControlMapper<T> mapper);
    }
}
