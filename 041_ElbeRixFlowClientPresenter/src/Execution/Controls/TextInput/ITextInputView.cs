/*
 * Text input view, also a control state: initialized once with prompt, value and many flags, then
 * updated with a new value or with whether focus can move.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;

public interface ITextInputView : IControlState
{
    void Initialize( string prompt, string value, bool canUseCameraScanner, bool multiline, bool uppercase, bool suggestions, bool password, bool numeric, bool keyboardComp, bool url, bool email, bool canUseNfcReader, bool allowEmpty, bool focusInput, bool isGridTextInput);
    void UpdateValue(string value);
    void UpdateCanMoveStatus(bool canMovePrevious, bool couldMoveNext);
}
