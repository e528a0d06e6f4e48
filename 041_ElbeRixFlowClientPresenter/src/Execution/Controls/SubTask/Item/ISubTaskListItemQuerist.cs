/*
 * Reads one subtask list item: icon, title, pills, theme color, identity, enabled and
 * directly-runnable flags, and a running execution's job id.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item;

public interface ISubTaskListItemQuerist
{
    string Icon();
    bool IsEnabled();
    Guid Identity();
    string Title();
    bool IsDirectlyRunnable();
    IMaybe<Guid> JobIdOfRunningExecution();
    IReadOnlyCollection<string> Pills();
    ColorCode ThemeColorCode();
}
