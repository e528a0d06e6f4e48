/*
 * View contract for a record field; UpdateValue later replaces only the shown value.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField
{
    public interface IRecordFieldView
    {
        void Initialize(string prompt, string value, bool bigText, bool focusable);
        void UpdateValue(string value);
    }
}
