/*
 * Binding converter from bool to a drawable resource ID, returning ic_check for true and
 * empty_check for false, so a checked state picks between the two images.
 */
using System;
using Cirrious.CrossCore.Converters;
using System.Globalization;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class CheckmarkBackgroundValueConverter : MvxValueConverter<bool , int>
    {
        #region implemented abstract members of MvxValueConverter
        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? Resource.Drawable.ic_check : Resource.Drawable.empty_check;
        }
        #endregion
    }
}
