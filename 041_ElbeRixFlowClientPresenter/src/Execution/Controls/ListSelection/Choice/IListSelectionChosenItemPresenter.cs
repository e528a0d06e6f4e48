/*
 * Presenter contract for one chosen list item, exposing a parameterless delete command.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice
{
    public interface IListSelectionChosenItemPresenter : IControlPresenter<IListSelectionChosenItemView>
    {
        Shared.IStartableCommand OnDelete { get; }
    }
}
