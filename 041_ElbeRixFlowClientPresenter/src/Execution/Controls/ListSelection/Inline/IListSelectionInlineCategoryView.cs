/*
 * View contract for an inline category; after Initialize, Update changes only the collapsed state.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
    public interface IListSelectionInlineCategoryView
    {
        void Initialize(string title, bool collapsed);
        void Update(bool collapsed);
    }
}
