/*
 * Sets the current text of a text input control.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;

public interface ITextInputMutator
{
    void SetText(string text);
}
