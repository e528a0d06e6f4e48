/*
 * Grid display modes: Table (0) and Records (1), with Full and RecordPerPage aliasing those same
 * values.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public enum GridViewMode
    {
        Table,
        Records,
        RecordPerPage = Records,
        Full = Table
    }
}
