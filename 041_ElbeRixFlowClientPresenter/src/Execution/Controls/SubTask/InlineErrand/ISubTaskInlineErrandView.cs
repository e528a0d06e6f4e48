/*
 * Inline errand view, initialized with a single errand of the errand list.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineErrand;

public interface ISubTaskInlineErrandView
{
    void Initialize(Errand errand);
}
