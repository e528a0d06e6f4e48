/*
 * View contract for numeric input, also an IControlState; Initialize sets prompt, value and
 * scanner, keyboard, NFC and focus flags, and later updates change only the value or the move
 * status.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput
{
    public interface INumericInputView : IControlState
    {
        void Initialize(string prompt, string value, bool canUseCameraScanner, bool keyboardComp, bool canUseNfcReader, bool focusInput);
        void UpdateValue(string value);
        void UpdateCanMoveStatus(bool canMovePrevious, bool couldMoveNext);
    }
}
