/*
 * Gives a LocationInputViewModel an Android view that is an MvvmCross linear layout with no child
 * views of its own. The Model setter moves the PropertyChanged subscription from the old model to
 * the new one. The attach and detach callbacks add the subscription back or drop it as the view
 * enters or leaves a window.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.Core.Services;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    class LocationInputView : MvxLinearLayout, IExecutionControl
    {
        private LocationInputViewModel model;

        public LocationInputView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            
        }

        /// <summary>
        /// Assigning a model first unsubscribes the previous one, so a replaced model no longer
        /// calls into this view. Assigning null leaves nothing subscribed.
        /// </summary>
        public LocationInputViewModel Model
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
                }
            }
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

        /// <summary>
        /// Unsubscribing here means a model that outlives the view no longer holds a reference to
        /// it through the handler.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            if (model != null)
            {
                model.PropertyChanged -= ModelOnPropertyChanged;
            }
            base.OnDetachedFromWindow();
        }

        protected override void OnFinishInflate()
        {
            
        }

        /// <summary>
        /// Checks the property name before it reads Model. Only an IsEnabled change to true, with a
        /// null or empty Value, gets past both tests.
        /// </summary>
        async private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled" && Model.IsEnabled)
            {
                if (string.IsNullOrEmpty(Model.Value))
                {
                }
            }
        }
    }
}
