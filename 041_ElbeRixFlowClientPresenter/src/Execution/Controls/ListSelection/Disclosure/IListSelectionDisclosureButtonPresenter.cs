/*
 * Presenter contract for a list selection disclosure button, exposing a parameterless click
 * command.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure
{
    public interface IListSelectionDisclosureButtonPresenter : IControlPresenter<IListSelectionDisclosureButtonView>
    {
        Shared.IStartableCommand OnClicked { get; }
    }
}
