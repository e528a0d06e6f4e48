/*
 * View side of the grid button bar, set up by one Initialize call carrying five texts and four
 * flags.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{
    public interface IGridIndividualButtonView
    {
        void Initialize(string addText, string deleteText, string showMoreText, string searchText, string rowsPerPageText, bool allowDelete, bool allowAdd, bool hasMoreRows, bool deleteEnabled);
    }
}
