/*
 * Full-screen signature page presenter: commands for initializing, starting, saving from a stream
 * supplier, and clearing through a dialog viewer.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature.Fullscreen;

public interface ISignatureFullscreenPresenter : IPagePresenter<ISignatureFullscreenView>
{
    IStartableCommand OnInitialize { get; }
    IUICommand OnStarted { get; }
    IUICommand<Func<Stream>> OnSave { get; }
    IStartableCommand<IDialogViewer> OnClear { get; }
}
