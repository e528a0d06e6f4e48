/*
 * Supplies the layout resource for the inline header control. When bound, it injects the header
 * presenter, the shared icon resolver and a new ColorMixer.
 */
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineHeader;
using ElbeRix.Flow.Client.Presenter.Utilities;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask.InlineHeader;

public class SubTaskInlineHeaderViewBinder : ControlBinder<SubTaskInlineHeaderView>
{
    private readonly ISubTaskInlineHeaderPresenter _presenter;
    private readonly IIconResolver _iconResolver;

    public SubTaskInlineHeaderViewBinder(ISubTaskInlineHeaderPresenter presenter, IIconResolver iconResolver) : base(presenter)
    {
        _presenter = presenter;
        _iconResolver = iconResolver;
    }

    public override int ResourceId => 2131427456;
    /// <summary>
    /// Each bound view gets its own ColorMixer, while the presenter and icon resolver are the ones
    /// passed to the constructor.
    /// </summary>
    protected override void Bind(SubTaskInlineHeaderView view) => view.Inject(_presenter, _iconResolver, new ColorMixer());
}
