/*
 * Presenter contract for a link, exposing a parameterless command to open it.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Link
{

    public interface ILinkPresenter : IControlPresenter<ILinkView>
    {
        Shared.IStartableCommand OnRequestOpenLink { get; }
    }
}
