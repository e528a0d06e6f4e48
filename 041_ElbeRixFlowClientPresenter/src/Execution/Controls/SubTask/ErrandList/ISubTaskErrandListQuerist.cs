/*
 * Reads a subtask's errand list: identity, title and add permission, and per errand index its
 * title, completion, removability, blurb titles and values, and job id. Created executions are
 * found by Guid.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;

public interface ISubTaskErrandListQuerist
{
    IMaybe<Guid> Identity();
    bool CanAddErrands();
    bool IsErrandCompleted(int index);
    bool IsErrandRemovable(int index);
    IMaybe<Guid> JobIdOfStartedExecution(int index);
    IMaybe<Guid> JobIdOfCreatedExecution(Guid id);
    int NumberOfErrands();
    string Title();
    string TitleOfErrand(int index);
    int NumberBlurbs(int index);
    string TitleOfBlurb(int index, int blurbIndex);
    string ValueOfBlurb(int index, int blurbIndex);
}
