/*
 * A ListView that takes its rows from an MvvmCross adapter and turns item clicks and long clicks
 * into bound commands. It keeps its own itemSource copy of the bound list, refreshed by the
 * Adapter and ItemsSource setters. When that list starts with a
 * HomeViewModel.WorkflowInfoGroupViewModel it is treated as grouped, and Count and the click
 * lookup use a flattened list of group headers and their workflows instead of the raw items. Click
 * handlers are attached lazily, the first time a non-null command is assigned.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Attributes;
using Cirrious.MvvmCross.Binding.ExtensionMethods;
using ElbeRix.Flow.Client.Core.ViewModels;
using Cirrious.MvvmCross.Binding.Droid.Views;

namespace ElbeRix.Flow.Client.Android
{
    public class MvxListView2 : global::Android.Widget.ListView
    {
        private IEnumerable itemSource;

        private ICommand _itemClick;
        private bool _itemClickOverloaded;

        private ICommand _itemLongClick;
        private bool _itemLongClickOverloaded;

        /// <summary>
        /// The default adapter is an MvxAdapter built from the context, and its item template id is
        /// read from the layout attributes.
        /// </summary>
        public MvxListView2(Context context, IAttributeSet attrs)
            : this(context, attrs, new MvxAdapter(context))
        {
        }

        public MvxListView2(Context context, IAttributeSet attrs, IMvxAdapter adapter)
            : base(context, attrs)
        {
            // With a null adapter the view stays without one and the template attribute is never
            // read.
            if (adapter == null)
                return;

            adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            Adapter = adapter;
        }

        public new IMvxAdapter Adapter
        {
            get
            {
                return base.Adapter as IMvxAdapter;
            }
            set
            {
                // When one adapter replaces another, the items and the template carry over to the
                // new adapter so the list does not go blank.
                var previous = Adapter;
                if (previous == value)
                    return;

                if (value != null && previous != null)
                {
                    value.ItemsSource = previous.ItemsSource;
                    value.ItemTemplateId = previous.ItemTemplateId;
                }

                // itemSource is taken here and refreshed by later assignments to ItemsSource, and a
                // null adapter leaves it null.
                itemSource = value?.ItemsSource;
                base.Adapter = value;
            }
        }

        [MvxSetToNullAfterBinding]
        public new IEnumerable ItemsSource
        {
            get { return Adapter.ItemsSource; }
            set { Adapter.ItemsSource = value; itemSource = value; }
        }

        public new int ItemTemplateId
        {
            get { return Adapter.ItemTemplateId; }
            set { Adapter.ItemTemplateId = value; }
        }

        public ICommand ItemClick
        {
            get { return _itemClick; }
            set
            {
                _itemClick = value;
                if (_itemClick != null)
                    EnsureItemClickOverloaded();
            }
        }

        /// <summary>
        /// The flag keeps this to a single subscription. The handler reads ItemClick at click time,
        /// so later assignments swap the command without subscribing again, and a command set back
        /// to null is ignored in ExecuteCommandOnItem.
        /// </summary>
        private void EnsureItemClickOverloaded()
        {
            if (_itemClickOverloaded)
                return;

            _itemClickOverloaded = true;
            base.ItemClick += (sender, args) => ExecuteCommandOnItem(ItemClick, args.Position);
        }

        public ICommand ItemLongClick
        {
            get { return _itemLongClick; }
            set
            {
                _itemLongClick = value;
                if (_itemLongClick != null)
                    EnsureItemLongClickOverloaded();
            }
        }

        private void EnsureItemLongClickOverloaded()
        {
            if (_itemLongClickOverloaded)
                return;

            _itemLongClickOverloaded = true;
            base.ItemLongClick += (sender, args) => ExecuteCommandOnItem(ItemLongClick, args.Position);
        }

        /// <summary>
        /// A group with a blank Category adds no row of its own: groups ("Alpha", 2 workflows) and
        /// ("", 1 workflow) flatten to [Alpha, w1, w2, w3].
        /// </summary>
        private System.Collections.Generic.IEnumerable<object> FlattenedObjList() {
            var objList = new System.Collections.Generic.List<object>();
            foreach (var group in itemSource.Cast<HomeViewModel.WorkflowInfoGroupViewModel>()) {
                if (!string.IsNullOrWhiteSpace(group.Category)) {
                    objList.Add(group);
                }
                objList.AddRange(group.Workflows);
            }
            return objList;
        } 

        /// <summary>
        /// Decided by the first element only, and each read re-checks the current items.
        /// </summary>
        public bool IsGroupedWorkflowList { 
            get {
                
                return itemSource.Count() > 0
                    && itemSource.ElementAt(0) is HomeViewModel.WorkflowInfoGroupViewModel;
            }
        }

        /// <summary>
        /// For grouped lists the count is the flattened length, rebuilt on every read; groups
        /// "Alpha" with 2 workflows and "" with 1 give 4.
        /// </summary>
        public override int Count {
            get {
                if (IsGroupedWorkflowList) {
                    return FlattenedObjList().Count();
                }
                return base.Count;
            }
        }

        /// <summary>
        /// Invalidate runs before any check, so the list redraws even when no command is bound.
        /// </summary>
        protected virtual void ExecuteCommandOnItem(ICommand command, int position)
        {
            this.Invalidate();

            if (command is null) {

                return;
            }

            // Taps on header views carry no item and are dropped. With one header, position 3 maps
            // to item index 2.
            if (position < this.HeaderViewsCount)
                return;

            object item;
            if (IsGroupedWorkflowList) {
                // Position is shifted down by the number of header views when looking up the item.
                item = FlattenedObjList().ElementAt(position - this.HeaderViewsCount);
            } else {
                item = itemSource.OfType<object>().ElementAt(position - this.HeaderViewsCount);
            }
            if (item == null)
                return;

            // The item itself is the command parameter for both CanExecute and Execute.
            if (!command.CanExecute(item))
                return;

            command.Execute(item);
        }
    }
}
