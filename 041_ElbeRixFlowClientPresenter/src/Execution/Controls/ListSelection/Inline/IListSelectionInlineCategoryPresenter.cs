/*
 * Presenter contract for an inline category, exposing separate parameterless commands for a toggle
 * and a long toggle.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
    public interface IListSelectionInlineCategoryPresenter : IControlPresenter<IListSelectionInlineCategoryView>
    {
        Shared.IStartableCommand OnToggle { get; }
        Shared.IStartableCommand OnLongToggle { get; }
    }
}
