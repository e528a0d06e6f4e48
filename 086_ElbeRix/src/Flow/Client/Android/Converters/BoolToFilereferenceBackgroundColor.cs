/*
 * Binding converter that maps a bool to an Android Color: true gives Color.Green and false gives
 * Color.Gray, for bindings that need a color rather than a resource ID.
 */
using Cirrious.CrossCore.Converters;
using System;
using Android.Graphics;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class BoolToFilereferenceBackgroundColor : MvxValueConverter<bool, Color>
    {
        #region implemented abstract members of MvxValueConverter

        protected override Color Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!value) return Color.Gray;
            return Color.Green;
        }

        #endregion
    }
}
