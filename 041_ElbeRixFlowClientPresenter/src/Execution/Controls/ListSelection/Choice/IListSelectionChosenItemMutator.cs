/*
 * Delete takes no arguments, so its target is fixed by the implementing instance.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice
{
    public interface IListSelectionChosenItemMutator
    {
        void Delete();
    }
}
