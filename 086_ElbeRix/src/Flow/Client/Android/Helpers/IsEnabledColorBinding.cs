/*
 * Turns a bound bool into a view background colour: false gives "#eaeaea" and true gives
 * "#FFFFFF".
 */
using System;
using Android.App;
using Android.Widget;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Target;
using View = Android.Views.View;
using Android.Graphics;

namespace ElbeRix.Flow.Client.Android.Helpers
{
    class IsEnabledColorBinding : MvxAndroidTargetBinding
    {
        public IsEnabledColorBinding(View view) : base(view)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                // Casting a target that is not a View throws, and the catch below handles that
                // error.
                View x = (View)target;

                if (x == null)
                    return;

                // Values that are not bool, including null, leave the background unchanged.
                if (value is bool)
                {
                    if (!(bool)value)
                        x.SetBackgroundColor(Color.ParseColor("#eaeaea"));
                    else
                        x.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
                }
            }
            catch (Exception ex)
            {
                // Parse or cast errors are logged and then rethrown to the caller.
                MvxTrace.Error(ex.Message, new object[0]);
                throw;
            }
        }

        public override Type TargetType
        {
            get { return typeof(Color); }
        }
    }
}
