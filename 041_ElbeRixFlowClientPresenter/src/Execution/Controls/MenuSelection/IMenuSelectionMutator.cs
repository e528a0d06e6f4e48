/*
 * Sets the chosen menu entry by integer index.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection
{
    public interface IMenuSelectionMutator
    {
        void SetSelectedIndex(int index);
    }
}
