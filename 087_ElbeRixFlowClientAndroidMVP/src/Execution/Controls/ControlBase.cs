/*
 * Base Android view for execution controls: it reports to a callback when the control itself or
 * one of its children gains focus, and passes its abstract ControlPresenter along. It also finds
 * child views through a disposal bag, which is released on dispose. InjectBase must be called to
 * set the callback; until then, focus changes report nothing. It also turns a dp padding, 16
 * unless SetInnerPadding changes it, into pixels.
 */
using System;
using Android.Content;
using AndroidX.ConstraintLayout.Widget;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Extensions;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls
{
    public abstract class ControlBase : FrameLayout, IViewFinder
    {
        readonly ViewDisposalBag _bag;
        int _padding = 16;
        Action<IControlPresenter> _presenterGotFocus;

        protected ControlBase(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _bag = new ViewDisposalBag(this);
        }

        protected abstract IControlPresenter ControlPresenter { get; }

        protected override void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
            // Only gaining focus is reported; losing it is ignored.
            if (gainFocus) _presenterGotFocus?.Invoke(ControlPresenter);
        }

        public override void RequestChildFocus(View child, View focused)
        {
            base.RequestChildFocus(child, focused);
            // This fires on every child focus request, so focus landing anywhere inside the
            // control counts as the control being focused.
            _presenterGotFocus?.Invoke(ControlPresenter);
        }

        /// <summary>
        /// Requests the presenter to set the focus.
        /// </summary>
        public void RequestPresenterFocus()
        {
            _presenterGotFocus?.Invoke(ControlPresenter);
        }

        public void InjectBase(Action<IControlPresenter> presenterGotFocus)
        {
            _presenterGotFocus = presenterGotFocus;
        }

        public virtual void TakeFocus() => RequestFocus();

        protected override void Dispose(bool disposing)
        {
            _bag.Dispose();
            base.Dispose(disposing);
        }

        public TView View<TView>(int id) where TView : View => _bag.View<TView>(id);

        protected void SetInnerPadding(int size) => _padding = size;

        /// <summary>
        /// The stored value is in dp, and it is converted to pixels for the current display on
        /// every call.
        /// </summary>
        public int GetInnerPaddingInPx() => ((View)this).DpToPx(_padding);
    }
}
