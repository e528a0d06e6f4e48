/*
 * Three states, None (0), Indeterminate (1) and Checked (2); NoneSelected and Deselected alias
 * None, and Selected aliases Checked.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public enum SelectednessStatus
    {
        None,
        Indeterminate,
        Checked,
        NoneSelected = None,
        Selected = Checked,
        Deselected = None
    }
}
