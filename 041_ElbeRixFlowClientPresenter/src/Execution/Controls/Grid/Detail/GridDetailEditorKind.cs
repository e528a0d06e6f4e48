/*
 * Distinguishes editing a new row from an existing one; NewRow is the default value 0.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail
{
    public enum GridDetailEditorKind
    {
        NewRow,
        ExistingRow
    }
}
