/*
 * Decodes a bound byte array into a Bitmap and shows it in an ImageView, one-way.
 */
using System;
using Android.Graphics;
using Android.Widget;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Target;

namespace ElbeRix.Flow.Client.Android.Helpers
{
    public class ImageBytesBinding : MvxAndroidTargetBinding
    {
        private readonly ImageView view;

        public ImageBytesBinding(ImageView view) : base(view)
        {
            this.view = view;
        }

        /// <summary>
        /// Holds the most recently decoded bitmap so Dispose can release it.
        /// </summary>
        private Bitmap bmp;

        protected override void SetValueImpl(object target, object value)
        {
            var buffer = value as byte[];
            // A null or non-byte[] value clears the image. BitmapFactory.DecodeByteArray also
            // returns null for data it cannot decode, which clears the image too.
            bmp = buffer != null ? BitmapFactory.DecodeByteArray(buffer, 0, buffer.Length) : null;
            view.SetImageBitmap(bmp);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (bmp != null)
                {
                    bmp.Dispose();
                }
            }

            base.Dispose(isDisposing);

        }

        public override Type TargetType
        {
            get { return typeof (byte[]); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }
    }
}
