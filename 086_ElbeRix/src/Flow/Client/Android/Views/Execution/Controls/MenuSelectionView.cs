/*
 * Shows a MenuSelectionViewModel as an optional prompt label above a spinner whose items come from
 * the model's Rows. Assigning Model fills the label and the spinner, and each spinner choice
 * writes its position back to SelectedIndex. Changes to IsEnabled reach the spinner through a
 * PropertyChanged handler that the setter and the attach and detach callbacks add and remove. The
 * whole view is hidden while no model is set.
 */
using System.ComponentModel;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    class MenuSelectionView: LinearLayout, IExecutionControl
    {
        private readonly ClickThroughSpinner spinner;
        /// <summary>
        /// Kept from the constructor because the Model setter needs it to build the spinner's
        /// adapter.
        /// </summary>
        private Context context;
        private TextView labelView;
        private MenuSelectionViewModel model;

        public MenuSelectionView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.context = context;
            Orientation = Orientation.Vertical;
            this.labelView = new TextView(context);
            labelView.SetTextColor(Resources.GetColor(Resource.Color.Primary));
            AddView(labelView);

            spinner = new ClickThroughSpinner(context);
            AddView(spinner);
        }


        public MenuSelectionViewModel Model
        {
            get { return model; }
            set
            {
                if (model != null)
                {
                    model.PropertyChanged -= ModelOnPropertyChanged;
                }
                model = value;
                if (model != null)
                {
                    model.PropertyChanged += ModelOnPropertyChanged;
                    labelView.Text = Model.Prompt;
                    // A null or empty prompt sets the label to Gone, so it takes no space above
                    // the spinner.
                    labelView.Visibility = !string.IsNullOrEmpty(Model.Prompt) ? ViewStates.Visible : ViewStates.Gone;

                    // ToArray snapshots Rows for this assignment, so later changes to Rows reach
                    // the spinner only when Model is set again.
                    var itemArray = model.Rows.ToArray();

                    var arrayAdapter = new ArrayAdapter(context, global::Android.Resource.Layout.SimpleSpinnerItem,
                        itemArray);

                    arrayAdapter.SetDropDownViewResource(Resource.Layout.DropDownView);
                    spinner.Adapter = arrayAdapter;
                    // SelectedIndex is used as a position in itemArray, so it must lie within the
                    // range of Rows.
                    spinner.SetSelection(model.SelectedIndex);
                    spinner.ItemSelected += (s, e) =>
                    {
                        model.SelectedIndex = e.Position;
                    };
                    spinner.Enabled = Model.IsEnabled;
                }
                // This also runs for null, which hides the view when the model is cleared.
                Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                spinner.Enabled = Model.IsEnabled;
            }
        }

        public bool SayHello()
        {
            return false;
        }

        protected override void OnAttachedToWindow()
        {
            if (model != null)
            {
                // Removed first, so a handler the setter already added is not added twice.
                model.PropertyChanged -= ModelOnPropertyChanged;
                model.PropertyChanged += ModelOnPropertyChanged;
            }
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            if (model != null)
            {
                model.PropertyChanged -= ModelOnPropertyChanged;
            }
            base.OnDetachedFromWindow();
        }
    }
}
