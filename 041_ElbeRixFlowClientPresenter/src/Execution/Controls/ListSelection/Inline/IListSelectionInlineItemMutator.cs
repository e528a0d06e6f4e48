/*
 * Selects or deselects the inline item this instance stands for.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
    public interface IListSelectionInlineItemMutator
    {
        void Select();
        void Deselect();
    }
}
