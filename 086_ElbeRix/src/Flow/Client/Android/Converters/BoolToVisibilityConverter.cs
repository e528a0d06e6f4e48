/*
 * Binding converter from bool to Android ViewStates: true makes the view Visible and false makes
 * it Gone, so the hidden view also gives up its layout space.
 */
using Cirrious.CrossCore.Converters;
using System;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class BoolToVisibilityConverter : MvxValueConverter<bool, ViewStates>
    {
        #region implemented abstract members of MvxValueConverter
        protected override ViewStates Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == false) return ViewStates.Gone;
            return ViewStates.Visible;
        }
        #endregion
    }
}
