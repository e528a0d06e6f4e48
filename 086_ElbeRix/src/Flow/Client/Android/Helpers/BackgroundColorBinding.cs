/*
 * Sets a view's background colour from a colour string bound to it.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Widget;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Target;
using View = Android.Views.View;

namespace ElbeRix.Flow.Client.Android.Helpers
{
    class BackgroundColorBinding : MvxAndroidTargetBinding
    {
        public BackgroundColorBinding(View view) : base(view)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            try {
                View x = (View)target;

                if (x == null)
                    return;

                // The value must be a string that Color.ParseColor accepts, such as "#RRGGBB". A
                // bad value is only logged by the catch below, which leaves the previous colour in
                // place.
                x.SetBackgroundColor(Color.ParseColor((string)value));
            }
            catch (Exception ex)
            {
                MvxTrace.Error(ex.Message, new object[0]);
            }
        }

        public override Type TargetType
        {
            get { return typeof(Color); }
        }
    }
}
