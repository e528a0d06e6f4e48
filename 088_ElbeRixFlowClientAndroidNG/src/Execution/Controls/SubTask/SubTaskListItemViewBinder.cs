/*
 * Connects a sub-task list item presenter to its layout resource. When bound, it injects that
 * presenter, the icon resolver and a fresh ColorMixer into the item view.
 */
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item;
using ElbeRix.Flow.Client.Presenter.Utilities;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask;

internal class SubTaskListItemViewBinder : ControlBinder<SubTaskListItemView>
{
    private readonly ISubTaskListItemPresenter _presenter;
    private readonly IIconResolver _iconResolver;

    public SubTaskListItemViewBinder(ISubTaskListItemPresenter presenter, IIconResolver iconResolver) : base(presenter)
    {
        _presenter = presenter;
        _iconResolver = iconResolver;
    }
    
    public override int ResourceId =>  2131427458;
    /// <summary>
    /// A new ColorMixer is created on every bind, so views never share one.
    /// </summary>
    protected override void Bind(SubTaskListItemView view) => view.Inject(_presenter, _iconResolver, new ColorMixer());
}
