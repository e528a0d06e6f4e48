/*
 * Presenter contract for a menu selection: an int-carrying selection command and a parameterless
 * completion command.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection
{
    public interface IMenuSelectionPresenter : IControlPresenter<IMenuSelectionView>
    {
        Shared.IStartableCommand<int> OnSelectedValue { get; }
        Shared.IStartableCommand OnCompleted { get; }
    }
}
