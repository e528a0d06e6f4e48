/*
 * Errand list view: initialize it, replace the errands, or switch to a job's execution view.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;

public interface ISubTaskErrandListView
{
    void Initialize(Guid identity, string title, IReadOnlyList<Errand> errands, bool canAdd);
    void UpdateErrands(IReadOnlyList<Errand> errands);
    void TransitionToExecutionView(Guid jobId);
}
