/*
 * Presenter contract for a signature: a started IUICommand, an open command, and a clear command
 * that receives an IDialogViewer.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature
{

    public interface ISignaturePresenter : IControlPresenter<ISignatureView>
    {
        IUICommand OnStarted { get; }
        IStartableCommand OnOpen { get; }
        IStartableCommand<IDialogViewer> OnClear { get; }
    }
}
