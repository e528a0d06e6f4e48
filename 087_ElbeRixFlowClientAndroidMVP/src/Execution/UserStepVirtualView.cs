/*
 * Android side of a user step: it wires a RecyclerView to a 12-column grid whose span per item
 * comes from an IControlLayout, fills the grid through UserStepAdapter, and passes focus events
 * from controls to the presenter. Initialize must run before UpdateControlRange, FocusControl or
 * UpdateLayout, since it creates the adapter and layout manager they use. Each layout change
 * replaces the span lookup and the spacer decoration's layout together.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using Android.Views;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    class UserStepVirtualView : IUserStepView
    {
        UserStepAdapter _adapter;
        GridLayoutManager _layoutManager;

        readonly ExecutionSpacerDecoration _decoration;
        IUserStepPresenter _presenter;
        readonly RecyclerView _recyclerView;
        readonly ControlBinderFactory _controlBinders;
        readonly ControlWidth _minControlWidth;

        public UserStepVirtualView(RecyclerView recyclerView, ExecutionSpacerDecoration decoration, ControlBinderFactory controlBinders, ControlWidth minControlWidth)
        {
            _decoration = decoration;
            _recyclerView = recyclerView;
            _controlBinders = controlBinders;
            _minControlWidth = minControlWidth;
        }

        public void Inject(IUserStepPresenter presenter)
        {
            _presenter = presenter;

            // Starts the presenter with the minimum control width as soon as it is stored.
            _presenter.OnInitialize.Start(_minControlWidth);
        }

        public void Initialize(StepInstanceId stepInstanceId, Guid guid, IReadOnlyList<IControlSelector> controlSelectors, IControlLayout layout)
        {
            _decoration.UpdateLayout(layout);

            _adapter = new UserStepAdapter(controlSelectors, _controlBinders, PresenterGotFocus);
            _layoutManager = new GridLayoutManager(_recyclerView.Context, 12);
            _layoutManager.SetSpanSizeLookup(new UserStepSpanSizeLookup(layout));

            _recyclerView.SetAdapter(_adapter);
            _recyclerView.SetLayoutManager(_layoutManager);
        }

        public void UpdateControlRange(int start, int count, IReadOnlyList<IControlSelector> newControlSelectors, IControlLayout newLayout)
        {
            // The new lookup is set before the adapter change is notified, so the relayout uses
            // the new widths.
            _layoutManager.SetSpanSizeLookup(new UserStepSpanSizeLookup(newLayout));
            _adapter.ReplaceRange(start, count, newControlSelectors);
            _decoration.UpdateLayout(newLayout);
        }

        public void FocusControl(int index)
        {
            _recyclerView.ScrollToPosition(index);

            // ScrollToPosition takes effect on a later layout pass, so a control not yet laid out
            // yields null here and gets no focus; a view that is not a ControlBase is skipped too.
            var view = _layoutManager.FindViewByPosition(index) as ControlBase;

            view?.TakeFocus();
        }

        public void UpdateLayout(IControlLayout layout)
        {
            _layoutManager.SetSpanSizeLookup(new UserStepSpanSizeLookup(layout));
            _decoration.UpdateLayout(layout);
            // Only the decorations are invalidated; items are not rebound.
            _recyclerView.InvalidateItemDecorations();
        }

        void PresenterGotFocus(IControlPresenter presenter) => _presenter.OnFocusedControl.Start(presenter);
    }
}
