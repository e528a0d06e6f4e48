/*
 * Presenter contract for one inline list item; the view only toggles, while the mutator offers
 * Select and Deselect separately.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
    public interface IListSelectionInlineItemPresenter : IControlPresenter<IListSelectionInlineItemView>
    {
        Shared.IStartableCommand OnToggle { get; }
    }
}
