/*
 * Inline subtask header view, initialized once with title, icon, theme color code and pills.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader;

public interface ISubTaskInlineHeaderView
{
    void Initialize(string title, string icon, ColorCode themeColorCode, IReadOnlyCollection<string> pills);
}
