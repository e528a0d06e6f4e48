/*
 * Text input presenter: commands for value changes, completion, moving back, asking whether focus
 * can move, and requesting the camera scanner or NFC reader.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;

public interface ITextInputPresenter : IControlPresenter<ITextInputView>
{
    IStartableCommand<string> OnChangeValue { get; }
    IStartableCommand OnCompleted { get; }
    IUICommand OnRequestCameraScanner { get; }
    IUICommand OnRequestNfcReader { get; }
    IStartableCommand OnMovePrevious { get; }
    IStartableCommand OnRequestCanMoveFocus { get; }
}
