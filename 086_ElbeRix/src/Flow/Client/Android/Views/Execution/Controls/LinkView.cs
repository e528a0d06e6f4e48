/*
 * Makes a tappable frame whose click either starts navigation to an address or runs the model's
 * command. When the model's Type is "Address", the Uri text is sent as a google.navigation query
 * through a view intent, and a toast appears if starting it throws; any other type executes
 * Model.Command. The PropertyChanged subscription follows both model replacement and window
 * attachment, and its handler takes no action.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Util;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using Android.Net;
using Android.Runtime;
using ElbeRix.Flow.Client.Android.Helpers;
using Uri = Android.Net.Uri;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    class LinkView : FrameLayout, IExecutionControl
    {
        private readonly Activity activity;
        private LinkViewModel model;

        public LinkView(Activity activity, IAttributeSet attrs) : base(activity, attrs)
        {
            this.activity = activity;
            Click += view_Click;
        }

        public LinkViewModel Model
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

                Visibility = model != null ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        void view_Click(object sender, EventArgs e)
        {
            if (model.Type == "Address")
            {
                try
                {
                    // Each space becomes '+', so a Uri of "a b" yields "google.navigation:q=a+b".
                    var url = "google.navigation:q=" + model.Uri.Replace(' ', '+');
                    var intent = new Intent(Intent.ActionView);
                    intent.SetData(Uri.Parse(url));
                    activity.StartActivity(intent);
                }
                catch
                {
                    Toast.MakeText(activity, 
                        "Could not start maps activity", 
                        ToastLength.Short).Show();
                }
                // Returning here means an address link never executes the command.
                return;
            }

            Model.Command.Execute();
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            //Do nothing
        }

        protected override void OnAttachedToWindow()
        {
            if (model != null)
            {
                // Removing before adding keeps the handler attached only once, even if the setter
                // already subscribed.
                model.PropertyChanged -= ModelOnPropertyChanged;
                model.PropertyChanged += ModelOnPropertyChanged;
            }

            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            if (model != null)
            {
                // Detached views drop the subscription so the model does not keep calling into
                // them.
                model.PropertyChanged -= ModelOnPropertyChanged;
            }

            base.OnDetachedFromWindow();
        }
    }
}
