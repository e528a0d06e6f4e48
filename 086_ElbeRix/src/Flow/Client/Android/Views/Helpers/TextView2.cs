/*
 * TextView that, when inflated with attributes, loads the typeface named by its customFont
 * attribute from the app's assets, keeping the current style, or Normal when there is none.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    class TextView2 : TextView
    {
        /// <summary>
        /// Used by the runtime to wrap an existing Java object; no font is applied.
        /// </summary>
        protected TextView2(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public TextView2(Context context)
            : base(context)
        {
        }

        public TextView2(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            SetCustomFont(context, attrs);
        }

        public TextView2(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            SetCustomFont(context, attrs);
        }

        public void SetCustomFont(Context context, IAttributeSet attrs)
        {
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.TextView2);
            string customFont = a.GetString(Resource.Styleable.TextView2_customFont);
            // The customFont attribute must name an asset file; the styled attributes are recycled
            // after use.
            SetTypeface(Typeface.CreateFromAsset(context.Assets, customFont), Typeface != null ? Typeface.Style : TypefaceStyle.Normal);
            a.Recycle();
        }
    }
}
