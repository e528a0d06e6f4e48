/*
 * Turns a bound bool into a view background: "#C9C9C9" when true and "#FFFFFF" when false.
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
    class IsSelectedColorBinding : MvxAndroidTargetBinding
    {
        public IsSelectedColorBinding(View view) : base(view)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                View x = (View)target;

                if (x == null)
                    return;

                // Values that are not bool leave the background unchanged.
                if (value is bool)
                {
                    bool isSelected = (bool)value;

                    // White is set first on every bool update, so a false value resets a view that
                    // was selected before. When the value is true, the selected colour then
                    // overrides it.
                    x.SetBackgroundColor(Color.ParseColor("#FFFFFF"));

                    if(isSelected)
                    x.SetBackgroundColor(global::Android.Graphics.Color.ParseColor("#C9C9C9"));
                }
            }
            catch (Exception ex)
            {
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
