/*
 * Shows a user step's controls in a RecyclerView grid of 12 columns and links control focus back
 * to the step presenter. Inject stores the presenter and starts its initialization with the
 * minimum control width. Initialize builds the adapter, the grid layout manager and the span
 * lookup, and hands the layout to the spacer decoration. UpdateControlRange, FocusControl and
 * UpdateLayout dereference the adapter and layout manager, which are set only in Initialize, so
 * Initialize must run first. Focus reported by any control travels through the adapter's callback
 * into PresenterGotFocus and on to the presenter's OnFocusedControl.
 */
using System;
using System.Collections.Generic;

using Android.Views;

using AndroidX.RecyclerView.Widget;

using ElbeRix.Flow.Client.Android.NG.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.NG.Execution;

internal class UserStepVirtualView : IUserStepView
{
    readonly ExecutionSpacerDecoration      _decoration;

    UserStepAdapter                         _adapter;

    GridLayoutManager                       _layoutManager;

    IUserStepPresenter                      _presenter;
    readonly RecyclerView                   _recyclerView;
    readonly ControlBinderFactory           _controlBinders;
    readonly ControlWidth                   _minControlWidth;

    public UserStepVirtualView(
        RecyclerView                        recyclerView,
        ExecutionSpacerDecoration           decoration,
        ControlBinderFactory                controlBinders,
        ControlWidth                        minControlWidth)
    {
        _decoration             = decoration;
        _recyclerView           = recyclerView;
        _controlBinders         = controlBinders;
        _minControlWidth        = minControlWidth;
    }

    public void Inject(IUserStepPresenter presenter)
    {
        _presenter              = presenter;
        // Starts the presenter's initialization with the minimum control width.
        _presenter.OnInitialize.Start(_minControlWidth);
    }

    public void Initialize(
        StepInstanceId                          stepInstanceId,
        Guid                                    stepId,
        IReadOnlyList<IControlSelector>         controlSelectors,
        IControlLayout                          layout)
    {
        _decoration.UpdateLayout(layout);
        _adapter                = new UserStepAdapter(controlSelectors, _controlBinders, PresenterGotFocus);
        // The grid has 12 spans per row, and each item's ToColSpan result is measured against
        // them; for example, a span of 6 fills half a row.
        _layoutManager          = new GridLayoutManager(_recyclerView.Context, 12);
        _layoutManager.SetSpanSizeLookup(new UserStepSpanSizeLookup(layout));
        _recyclerView.SetAdapter(_adapter);
        _recyclerView.SetLayoutManager(_layoutManager);
    }

    public void UpdateControlRange(int start, int count, IReadOnlyList<IControlSelector> newControlSelectors, IControlLayout newLayout)
    {
        // The span lookup is swapped before the adapter is notified, so the layout pass caused by
        // the change reads the new widths.
        _layoutManager.SetSpanSizeLookup(new UserStepSpanSizeLookup(newLayout));
        _adapter.ReplaceRange(start, count, newControlSelectors);
        _decoration.UpdateLayout(newLayout);
    }

    public void FocusControl(int index)
    {
        _recyclerView.ScrollToPosition(index);
        // ScrollToPosition only requests a layout, so the view is found here only if the item is
        // already laid out; otherwise no focus is taken.
        if (_layoutManager.FindViewByPosition(index) is ControlBase v)
            v.TakeFocus();
    }

    public void UpdateLayout(IControlLayout layout)
    {
        _layoutManager.SetSpanSizeLookup(new UserStepSpanSizeLookup(layout));
        _decoration.UpdateLayout(layout);
        // Forces the decoration offsets to be recomputed, because only the spacing changed and no
        // item was notified.
        _recyclerView.InvalidateItemDecorations();
    }

    /// <summary>
    /// Passed to every view holder through the adapter and forwards the focused control's presenter
    /// to the step presenter.
    /// </summary>
    void PresenterGotFocus(IControlPresenter presenter)
    {
        _presenter.OnFocusedControl.Start(presenter);
    }
}
