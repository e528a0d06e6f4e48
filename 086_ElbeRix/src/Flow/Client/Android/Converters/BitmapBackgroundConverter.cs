/*
 * Binding converter that gets a Bitmap for an IconSpec from the application-wide
 * FlowApplication.IconCache, passing the spec's icon name and scale; it keeps no cache of its own.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;
using Android.Graphics;
using Android.Content.Res;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.MvvmCross.Helpers;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class BitmapBackgroundConverter : MvxValueConverter<IconSpec, Bitmap>
    {
        #region implemented abstract members of MvxValueConverter
        protected override Bitmap Convert(IconSpec iconSpec, Type targetType, object parameter, CultureInfo culture)
        {

            // The spec is read without a check, so a null IconSpec cannot be converted.
            return FlowApplication.IconCache.GetIcon(iconSpec.IconName, iconSpec.Scale);
        }
        #endregion
    }
}
