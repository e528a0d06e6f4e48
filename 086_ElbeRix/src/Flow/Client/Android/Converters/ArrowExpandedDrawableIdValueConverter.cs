/*
 * MvvmCross binding converter that turns a bool into a drawable resource ID: true yields
 * ic_arrow_white_down and false yields ic_arrow_white_up, for a view that expects an int.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class ArrowExpandedDrawableIdValueConverter : MvxValueConverter<bool, int>
    {
        #region implemented abstract members of MvxValueConverter

        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? Resource.Drawable.ic_arrow_white_down : Resource.Drawable.ic_arrow_white_up;
        }

        #endregion
    }
}
