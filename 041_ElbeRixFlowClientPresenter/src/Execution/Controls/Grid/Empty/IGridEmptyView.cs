/*
 * Receives the empty-state text, add button text and add permission in one Initialize call.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty
{
    public interface IGridEmptyView
    {
        void Initialize(string text, string addText, bool allowAdd);
    }
}
