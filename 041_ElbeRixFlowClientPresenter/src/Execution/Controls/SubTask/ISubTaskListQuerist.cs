/*
 * Reads the subtask list for display. Each subtask, by index, gives its icon, title, pills,
 * enabled and directly-runnable flags, identity, errand count and the job id of its running
 * execution. Errands are addressed by task and errand index, and blurbs additionally by blurb
 * index. An execution created for a new errand is found by task index and its Guid.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask;

public interface ISubTaskListQuerist
{
    string IconOfSubTask(int index);
    bool IsEnabled(int index);
    int NumberOfSubTasks();
    string TitleOfSubTask(int index);
    bool IsDirectlyRunnable(int index);
    int NumberOfErrands(int index);
    IMaybe<Guid> GetIdentityOfTask(int index);
    string TitleOfErrand(int taskIndex, int errandIndex);
    IReadOnlyCollection<string> PillsOfSubTask(int index);
    bool CanAddErrands(int taskIndex);
    bool IsErrandCompleted(int taskIndex, int index);
    bool IsErrandRemovable(int taskIndex, int index);
    IMaybe<Guid> JobIdOfCreatedExecution(int taskIndex, Guid id);
    ColorCode ThemeColorCode();
    IMaybe<Guid> JobIdOfRunningExecution(int taskIndex);
    IMaybe<Guid> JobIdOfRunningExecution(int taskIndex, int errandIndex);
    int NumberOfBlurbs(int taskIndex, int errandIndex);
    string TitleOfBlurb(int taskIndex, int errandIndex, int blurbIndex);
    string ValueOfBlurb(int taskIndex, int errandIndex, int blurbIndex);
}
