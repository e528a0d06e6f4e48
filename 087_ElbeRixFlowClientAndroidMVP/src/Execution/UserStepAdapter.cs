/*
 * RecyclerView adapter that holds one control binder per control selector and binds each binder to
 * an ExecutionViewHolder, which also receives the focus callback. Each binder's ResourceId serves
 * both as the view type and as the layout inflated for it. ReplaceRange swaps a slice of binders
 * and notifies the view of the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Android.MVP.Execution.Controls;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Framework.Extensions;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    class UserStepAdapter : RecyclerView.Adapter
    {
        readonly List<IControlBinder> _binders;
        readonly Action<IControlPresenter> _presenterGotFocus;

        public UserStepAdapter(IReadOnlyList<IControlSelector> controlSelectors, ControlBinderFactory binderFactory, Action<IControlPresenter> presenterGotFocus)
        {
            BinderFactory = binderFactory;
            _presenterGotFocus = presenterGotFocus;
            // Binders are built once, up front, for every selector, and keep the selector order.
            _binders = controlSelectors.Select(cs => cs.Select(binderFactory)).ToList();
        }

        ControlBinderFactory BinderFactory { get; }
        public override int ItemCount => _binders.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            => ((ExecutionViewHolder)holder).Bind(_binders[position]);

        /// <summary>
        /// The layout resource id is the view type, so OnCreateViewHolder can inflate it directly
        /// and holders are only recycled among controls that share a layout.
        /// </summary>
        public override int GetItemViewType(int position) => _binders[position].ResourceId;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(viewType, parent, false);

            return new ExecutionViewHolder(view, _presenterGotFocus);
        }

        internal void ReplaceRange(int start, int count, IReadOnlyList<IControlSelector> newControlSelectors)
        {
            _binders.ReplaceRange(start, count, newControlSelectors.Select(cs => cs.Select(BinderFactory)));
            // The old and new counts may differ: replacing 1 item at position 2 with 3 selectors
            // grows ItemCount by 2.
            this.NotifyItemRangeReplaced(start, count, newControlSelectors.Count);
        }
    }
}
