/*
 * Base class for controls hosted in a FrameLayout, turning Android focus events into a callback
 * that carries the control's presenter. The callback is supplied through InjectBase. Until then,
 * every focus notification is silently dropped. The callback fires when the control itself gains
 * focus, when any descendant requests focus, or when RequestPresenterFocus is called, so one user
 * action can report the presenter more than once. Child views are found by id through a
 * ViewDisposalBag tied to this view, and the bag is released with the control. Inner padding is
 * kept in dp and converted to pixels only when read.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls;

public abstract class ControlBase : FrameLayout, IViewFinder
{
    /// <summary>
    /// Resolves child views by id for GetView and is disposed together with this control.
    /// </summary>
    readonly ViewDisposalBag        _bag;
    private int _padding = 16;
    /// <summary>
    /// Stays null until InjectBase runs, and each call site uses ?., so focus events that arrive
    /// earlier are ignored.
    /// </summary>
    Action<IControlPresenter>?      _presenterGotFocus;

    protected ControlBase(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        _bag                   = new ViewDisposalBag(this);
    }

    protected override void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction, Rect? previouslyFocusedRect)
    {
        base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
        // Only gaining focus is reported; losing focus raises nothing.
        if (gainFocus)
        {
            _presenterGotFocus?.Invoke(ControlPresenter);
        }
    }

    public override void RequestChildFocus(View? child, View? focused)
    {
        // Reports the presenter whenever a descendant takes focus, even if this FrameLayout itself
        // never becomes focused.
        base.RequestChildFocus(child, focused);
        _presenterGotFocus?.Invoke(ControlPresenter);
    }

    public void RequestPresenterFocus()
    {
        _presenterGotFocus?.Invoke(ControlPresenter);
    }

    protected abstract IControlPresenter ControlPresenter { get; }

    public void InjectBase(Action<IControlPresenter> presenterGotFocus)
    {
        _presenterGotFocus          = presenterGotFocus;
    }

    public virtual void TakeFocus()
    {
        RequestFocus();
    }

    protected override void Dispose(bool disposing)
    {
        // The bag is disposed on every call, whether or not disposing is true, before the base
        // view is released.
        _bag.Dispose();
        base.Dispose(disposing);
    }

    public TView? GetView<TView>(int id) where TView : View
    {
        return _bag.GetView<TView>(id);
    }

    protected void SetInnerPadding(int size)
    {
        _padding = size;
    }

    public int GetInnerPaddingInPx()
    {
        // The stored value is in dp (16 by default) and is converted on each call, so a later
        // SetInnerPadding applies to the next read.
        return this.DpToPx(_padding);
    }
}
