/*
 * Reads a text input's prompt, text and input options such as multiline, uppercase, masking and
 * keyboard kinds, plus its acceptance and dirty state.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;

public interface ITextInputQuerist
{
    string Prompt();
    string Text();
    bool IsMultiline();
    bool ForceUppercase();
    bool EnableSuggestions();
    bool PasswordMask();
    bool ForceNumericInput();
    bool ForceUrlInput();
    bool ForceEmailInput();
    bool AllowEmpty();
    bool IsOutputAcceptable();
    bool IsDirty();
    bool IsGridTextInput();
}
