/*
 * Localized validation messages for text input that holds an invalid URL, email or number.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;

public interface ITextInputStrings : IStrings
{
    string InvalidUrlInputText { get; }

    string InvalidEmailInputText { get; }

    string InvalidNumberInputText { get; }
}
