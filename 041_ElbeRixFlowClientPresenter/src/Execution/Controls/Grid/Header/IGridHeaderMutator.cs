/*
 * Switches a grid header's view mode synchronously and changes its filter text through a Task.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header
{
    public interface IGridHeaderMutator
    {
        void SetViewMode(GridViewMode viewMode);
        Task ChangeFilter(string text);
    }
}
