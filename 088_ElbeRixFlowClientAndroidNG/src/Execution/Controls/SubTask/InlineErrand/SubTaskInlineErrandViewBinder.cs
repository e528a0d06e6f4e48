/*
 * Ties the inline errand presenter to the control's layout resource and hands the presenter to the
 * view when it is bound.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineErrand;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask.InlineErrand;

internal class SubTaskInlineErrandViewBinder : ControlBinder<SubTaskInlineErrandView>
{
    private readonly ISubTaskInlineErrandPresenter _presenter;

    public SubTaskInlineErrandViewBinder(ISubTaskInlineErrandPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }
    
    public override int ResourceId =>  2131427455;
    /// <summary>
    /// Bind only injects. The view starts the presenter's initialize command itself.
    /// </summary>
    protected override void Bind(SubTaskInlineErrandView view) => view.Inject(_presenter);
}
