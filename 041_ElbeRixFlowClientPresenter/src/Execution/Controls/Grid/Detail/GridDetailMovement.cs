/*
 * Tells the detail view how its row changed: deleted, or moved to the next or previous row.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail
{
    public enum GridDetailMovement
    {
        Deleted,
        MovedNext,
        MovedPrevious
    }
}
