/*
 * Binds an integer resource id to a view's background. Any running AnimationDrawable is stopped
 * before the swap, and the new background is started if it is one, so frame animations play
 * without separate start calls.
 */
using System;
using Android.App;
using Android.Graphics.Drawables;
using Android.Widget;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.Helpers
{
    class BackgroundBinding : MvxAndroidTargetBinding
    {
        public BackgroundBinding(View view) : base(view)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            try
            {
                var x = (View)target;

                if (x.Background is AnimationDrawable)
                {
                    (x.Background as AnimationDrawable).Stop();
                }

                // The value must be a boxed int. Null or any other type throws here, and the catch
                // logs the error and rethrows it.
                x.SetBackgroundResource((int)value);

                if (x.Background is AnimationDrawable)
                {
                    (x.Background as AnimationDrawable).Start();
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
            get { return typeof(int); }
        }
    }
}
