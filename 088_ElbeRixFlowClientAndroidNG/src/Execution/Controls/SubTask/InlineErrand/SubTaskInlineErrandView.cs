/*
 * A standalone control that shows a single errand, bound through the same ErrandBinder as the list
 * rows. Its open and remove actions start the matching presenter commands instead of list
 * callbacks.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineErrand;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.SubTask.InlineErrand;

public class SubTaskInlineErrandView : ControlBase, ISubTaskInlineErrandView
{
    private ISubTaskInlineErrandPresenter _presenter;
    
    public SubTaskInlineErrandView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        SetInnerPadding(12);
    }
    
    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(ISubTaskInlineErrandPresenter presenter)
    {
        _presenter = presenter;
        // The presenter is stored before OnInitialize starts, since ControlPresenter and the
        // callbacks from Initialize both read it.
        _presenter.OnInitialize.Start();
    }

    public void Initialize(Errand errand)
    {
        // Passes itself as the view finder, so the card's child views are looked up inside this
        // control.
        ErrandList.ErrandBinder.Bind(errand, this, () => _presenter.OnOpen.Start(), () => _presenter.OnRemove.Start());
    }
}
