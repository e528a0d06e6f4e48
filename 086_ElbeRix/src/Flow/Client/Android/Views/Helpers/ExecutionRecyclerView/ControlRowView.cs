/*
 * Lays out one row of execution controls side by side, with one bound cell per control view model.
 * Bind clears any earlier cells, then takes the row's controls in order. For each one it picks a
 * layout with ExecutionViewTemplateSelector and inflates it through a new binding context that
 * reuses the caller's inflater. Each cell is added with equal weight, so the controls share the
 * row's width evenly.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.ExecutionRecyclerView
{
    /// <summary>
    /// Lets a cell's data context be read and set through IMvxBindingContextOwner; DataContext
    /// passes straight through to BindingContext.
    /// </summary>
    public class ControlRowCellHolder : IMvxBindingContextOwner
    {
        public ControlRowCellHolder(View itemView, IMvxAndroidBindingContext context)
        {
            BindingContext = context;
        }

        public object DataContext
        {
            get
            {
                return BindingContext.DataContext;
            }
            set
            {
                this.BindingContext.DataContext = value;
            }
        }

        public IMvxBindingContext BindingContext { get; set; }
    }

    public class ControlRowView : LinearLayout
    {
        public ControlRowView(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>
        /// Holds one holder per cell now in the row, in the same order as the child views, and is
        /// rebuilt on every Bind.
        /// </summary>
        List<ControlRowCellHolder> cellHolders = new List<ControlRowCellHolder>();

        public ControlRowView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        public void Bind(ControlRow row, IMvxAndroidBindingContext bindingContext)
        {
            // Clearing views and holders first lets a recycled row be bound again without keeping
            // cells from the previous row.
            RemoveAllViews();
            this.cellHolders.Clear();

            foreach (ControlViewModelBase control in row.Controls)
            {
                AddControlViewModel(control, bindingContext);
            }
        }

        private void AddControlViewModel(ControlViewModelBase control, IMvxAndroidBindingContext bindingContext)
        {
            var cellBindingContext = new MvxAndroidBindingContext(Context, bindingContext.LayoutInflater);
            var layoutId = ExecutionViewTemplateSelector.GetLayout(control);
            var cell = cellBindingContext.BindingInflate(layoutId, null);

            var cellHolder = new ControlRowCellHolder(cell, cellBindingContext);

            cell.SetBackgroundColor(global::Android.Graphics.Color.Transparent);

            cellHolder.BindingContext.DataContext = control;
            this.cellHolders.Add(cellHolder);


            // Width 0 with weight 1 splits the row evenly, so with three controls each cell gets a
            // third of the width.
            this.AddView(cell, new LayoutParams(0, LayoutParams.WrapContent, 1));
        }
    }
}
