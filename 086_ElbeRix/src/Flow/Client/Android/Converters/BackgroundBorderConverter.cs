/*
 * Binding converter that maps a bool to a drawable resource ID, border_hilite when true and
 * border_normal when false, so a view can switch its border from a flag.
 */
using System;
using Cirrious.CrossCore.Converters;
using System.Globalization;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class BackgroundBorderConverter : MvxValueConverter<bool, int>
    {
        #region implemented abstract members of MvxValueConverter

        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? Resource.Drawable.border_hilite : Resource.Drawable.border_normal;
        }

        #endregion
    }
}
