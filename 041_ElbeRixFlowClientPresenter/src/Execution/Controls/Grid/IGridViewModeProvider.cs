/*
 * Stores and retrieves a GridViewMode keyed by a grid identifier string.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public interface IGridViewModeProvider
    {
        GridViewMode Get(string gridIdentifier);
        void Put(string gridIdentifier, GridViewMode value);
    }
}
