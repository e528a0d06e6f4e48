/*
 * Supplies a RecyclerView with one item per control selector. Each selector is turned into a
 * binder by passing it the ControlBinderFactory. The binder list is the adapter's only item state,
 * so item position i always maps to selector i. A binder's layout resource id serves as the view
 * type, and OnCreateViewHolder inflates that id directly. Every holder receives the same focus
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Views;

using AndroidX.RecyclerView.Widget;

using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Framework.Extensions;

namespace ElbeRix.Flow.Client.Android.NG.Execution;

internal class UserStepAdapter : RecyclerView.Adapter
{
    readonly List<IControlBinder>               _binders;
    readonly Action<IControlPresenter>          _presenterGotFocus;

    public UserStepAdapter(IReadOnlyList<IControlSelector> controlSelectors, ControlBinderFactory binderFactory, Action<IControlPresenter> presenterGotFocus)
    {
        BinderFactory           = binderFactory;
        _presenterGotFocus      = presenterGotFocus;
        // Builds one binder per selector in the same order, so the adapter's positions match the
        // presenter's control indices.
        _binders                = controlSelectors.Select(cs => cs.Select(binderFactory)).ToList();
    }

    ControlBinderFactory BinderFactory { get; }

    public override int ItemCount => _binders.Count;

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        ((ExecutionViewHolder) holder).Bind(_binders[position]);
    }

    public override int GetItemViewType(int position)
    {
        // The layout resource id doubles as the view type, so holders are only reused between
        // items with the same layout.
        return _binders[position].ResourceId;
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        // Passing the parent with attach set to false lets the RecyclerView attach the view itself
        // while still applying the parent's layout parameters.
        View view = LayoutInflater.From(parent.Context)!.Inflate(viewType, parent, false);
        return new ExecutionViewHolder(view!, _presenterGotFocus);
    }

    internal void ReplaceRange(int start, int count, IReadOnlyList<IControlSelector> newControlSelectors)
    {
        // For example, start 2, count 1 and three new selectors remove binder 2 and insert three
        // binders at positions 2 to 4, growing the list by two.
        _binders.ReplaceRange(start, count, newControlSelectors.Select(cs => cs.Select(BinderFactory)));
        this.NotifyItemRangeReplaced(start, count, newControlSelectors.Count);
    }
}
