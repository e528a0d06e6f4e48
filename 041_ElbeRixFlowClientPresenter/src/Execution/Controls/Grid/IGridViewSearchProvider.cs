/*
 * Reads the current search filter synchronously and changes it through a Task.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public interface IGridViewSearchProvider
    {
        string SearchFilter();
        Task ChangeFilter(string filter);
    }
}
