/*
 * Binding converter that is the reverse of BoolToVisibilityConverter: true makes the view Gone,
 * removing it from layout, and false makes it Visible.
 */
using Cirrious.CrossCore.Converters;
using System;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class InvertBoolToVisibilityConverter : MvxValueConverter<bool, ViewStates>
    {
        #region implemented abstract members of MvxValueConverter
        protected override ViewStates Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value) return ViewStates.Gone;
            return ViewStates.Visible;
        }
        #endregion
    }
}
