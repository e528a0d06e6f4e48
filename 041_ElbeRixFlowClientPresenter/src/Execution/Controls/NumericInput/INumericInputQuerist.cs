/*
 * Supplies the prompt, the current value as a string, and the empty and acceptance flags.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput
{
    public interface INumericInputQuerist
    {
        string Prompt();
        string Value();
        bool AllowEmpty();
        bool IsOutputAcceptable();
    }
}
