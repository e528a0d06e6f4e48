/*
 * Subtask list item view: initialized with its display data and identity, and later given new
 * pills through UpdateErrandCount.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item;

public interface ISubTaskListItemView
{
    void Initialize(string title, string icon, bool isEnabled, IReadOnlyCollection<string> pills, ColorCode themeColorCode, Guid identity);
    void UpdateErrandCount(IReadOnlyCollection<string> pills);
}
