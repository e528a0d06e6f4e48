/*
 * Provides the invalid URL, email and number input messages, each read from the same-named
 * Translations member on every access.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings;
public class TextInputStrings(Translations translations) : ITextInputStrings
{
    public string InvalidUrlInputText => translations.InvalidUrlInputText;
    public string InvalidEmailInputText => translations.InvalidEmailInputText;
    public string InvalidNumberInputText => translations.InvalidNumberInputText;
}
