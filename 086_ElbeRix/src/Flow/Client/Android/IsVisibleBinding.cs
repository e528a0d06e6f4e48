/*
 * Binds a bool from the view model to an ImageView's visibility and posts each change to the main
 * thread through the MvvmCross dispatcher.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding.Droid.Target;

namespace ElbeRix.Flow.Client.Android
{
    /// <summary>
    /// Custom binding to for changing visibility and background color of an "image view"
    /// </summary>
    class IsVisibleBinding : MvxAndroidTargetBinding
    {
        public IsVisibleBinding(global::Android.Views.View view) : base(view) { }

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                // Errors raised while resolving the dispatcher or requesting the action are logged
                // through MvxTrace and then rethrown to the binding caller.
                Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() =>
                {
                    var imageView = (ImageView)target;
                    if (imageView == null)
                    {
                        return;
                    }

                    // Values that are not bool, including null, are ignored and leave the view as
                    // it is.
                    if (value is bool)
                    {
                        var visible = (bool)value;
                        // Every bool update also resets the background to white. False uses Gone,
                        // so the image gives up its layout space as well, unlike Invisible.
                        imageView.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                        if (visible)
                        {
                            imageView.Visibility = global::Android.Views.ViewStates.Visible;
                        }
                        else
                        {
                            imageView.Visibility = global::Android.Views.ViewStates.Gone;
                        }
                    }
                });
            }
            catch (Exception exception)
            {
                MvxTrace.Error(exception.Message);
                throw;
            }
        }

        public override System.Type TargetType
        {
            get { return typeof(Color); }
        }
    }
}
