/*
 * Keeps a grid detail cell's keyboard focus in step with its view model's IsFocused flag. On
 * attach, the holder applies the current flag and listens for touches on edit texts and spinners.
 * It also adjusts numeric input types and subscribes to property changes. Releasing a touch on an
 * editable cell sets IsFocused, and the change notification then requests focus for the item view.
 */
using System.ComponentModel;
using Android.Text;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.Controls.GridView;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView.GridDetailRecyclerView
{
    public class GridDetailViewHolder : MvxViewHolder, View.IOnTouchListener
    {
        public GridDetailViewHolder(View itemView, MvxAndroidBindingContext itemBindingContext)
            : base(itemView, itemBindingContext)
        {
        }


        /// <summary>
        /// Acts only when IsFocused becomes true; a change to false leaves focus where it is.
        /// </summary>
        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == nameof(ViewModel.IsFocused))
            {
                if (ViewModel != null && ViewModel.IsFocused)
                {
                    ItemView.RequestFocus();
                }
            }
        }

     
        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            if (ViewModel.IsFocused)
                ItemView.RequestFocus();
            else
                ItemView.ClearFocus();

            // Searches only LinearLayout children directly under a RelativeLayout root, so
            // controls nested deeper get no listener or input type change.
            if (ItemView is RelativeLayout)
            {
                for (int j = 0; j < ((RelativeLayout)ItemView).ChildCount; j++)
                {
                    View rel = ((RelativeLayout)ItemView).GetChildAt(j);
                    if (rel is LinearLayout)
                    {
                        for (int i = 0; i < ((LinearLayout)rel).ChildCount; i++)
                        {
                            View v = ((LinearLayout)rel).GetChildAt(i);

                            if (v is EditText || v is MvxSpinner)
                            {
                                v.SetOnTouchListener(this);
                            }

                            // With KeyboardCompatibility set, numeric fields use the phone input
                            // class. Otherwise decimal and signed flags are added so fractions and
                            // negative values can be typed.
                            if (v is EditText && (((EditText)v).InputType & InputTypes.ClassNumber) != 0)
                            {
                                if (FlowApplication.KeyboardCompatibility)
                                {
                                    ((EditText) v).InputType = InputTypes.ClassPhone;
                                }
                                else
                                {
                                    ((EditText) v).InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal | InputTypes.NumberFlagSigned;
                                }
                            }
                        }
                    }
                }
            }

            ViewModel.PropertyChanged += ViewModelOnPropertyChanged;
        }

        /// <summary>
        /// Casts DataContext, so it is null before binding and throws if the bound item has another
        /// type.
        /// </summary>
        public GridRowDetailViewModel.CellViewModel ViewModel
        {
            get { return (GridRowDetailViewModel.CellViewModel)DataContext; }

        }

        public bool OnTouch(View v, MotionEvent e)
        {

            if (e.Action == MotionEventActions.Up && ViewModel.IsEditable)
            {
                ViewModel.IsFocused = true;
            }
            // Returning false leaves the touch unconsumed, so the edit text or spinner still
            // handles it as usual.
            return false;
        }
    }
}
