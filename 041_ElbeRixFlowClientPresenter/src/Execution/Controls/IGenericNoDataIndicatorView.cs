/*
 * View for the no-data indicator, initialised with its display text.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public interface IGenericNoDataIndicatorView
    {
        void Initialize(string text);
    }
}
