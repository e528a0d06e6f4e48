/*
 * Supplies a record field's text, prompt, and whether to use big text.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField
{
    public interface IRecordFieldQuerist
    {
        string Text();
        string Prompt();
        bool BigText();
    }
}
