/*
 * Two toggle actions for an inline category, a plain one and a long one.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
    public interface IListSelectionInlineCategoryMutator
    {
        void Toggle();
        void LongToggle();
    }
}
