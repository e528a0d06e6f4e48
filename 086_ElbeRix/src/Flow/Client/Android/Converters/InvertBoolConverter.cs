/*
 * Binding converter that returns the negation of the bound bool, letting a view property follow
 * the opposite of a view-model flag.
 */
using Cirrious.CrossCore.Converters;
using System;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class InvertBoolConverter : MvxValueConverter<bool, bool>
    {
        #region implemented abstract members of MvxValueConverter
        protected override bool Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !value;
        }
        #endregion
    }
}
