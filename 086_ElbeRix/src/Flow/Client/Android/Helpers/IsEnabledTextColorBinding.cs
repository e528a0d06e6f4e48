/*
 * Turns a bound bool into a TextView's text colour: false gives "#7E7E7E" and true gives
 * "#000000".
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Widget;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Color = Android.Graphics.Color;
using TextView = Android.Widget.TextView;

namespace ElbeRix.Flow.Client.Android.Helpers
{
    class IsEnabledTextColorBinding : MvxAndroidTargetBinding
    {
        public IsEnabledTextColorBinding(TextView view) : base(view)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                // The target must be a TextView. Any other type fails this cast, and the error is
                // logged and rethrown.
                TextView x = (TextView)target;

                if (x == null)
                    return;

                // A null or non-bool value leaves the text colour unchanged.
                if (value is bool)
                {
                    if (!(bool)value)
                        x.SetTextColor(global::Android.Graphics.Color.ParseColor("#7E7E7E"));
                    else
                        x.SetTextColor(global::Android.Graphics.Color.ParseColor("#000000"));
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
            get { return typeof(global::Android.Graphics.Color); }
        }
    }
}
