/*
 * Binding converter from bool to a drawable resource ID: true gives Souvenir_Icon and false gives
 * Souvenir_Icon_outline.
 */
using System;
using Cirrious.CrossCore.Converters;
using System.Globalization;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class SouvenirImageConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? Resource.Drawable.Souvenir_Icon : Resource.Drawable.Souvenir_Icon_outline;
        }
    }
}
