/*
 * Supplies the inline subtask header's icon, theme color code, title and pills.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader;

public interface ISubTaskInlineHeaderQuerist
{
    string Icon();
    ColorCode ThemeColorCode();
    string Title();
    IReadOnlyCollection<string> Pills();
}
