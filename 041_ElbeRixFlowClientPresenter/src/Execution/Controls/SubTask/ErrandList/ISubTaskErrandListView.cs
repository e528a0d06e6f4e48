namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;

public interface ISubTaskErrandListView
{
    void UpdateErrands(IReadOnlyList<Errand> errands);
    void TransitionToExecutionView(Guid jobId);
}
