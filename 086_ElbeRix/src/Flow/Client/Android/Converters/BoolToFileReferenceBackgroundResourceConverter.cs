/*
 * Binding converter from a bool to a drawable resource ID: false gives Aktivierungsblock_noFocus
 * and true gives Aktivierungsblock_focus. Bindings refer to it by its class name, which is spelled
 * Filereference.
 */
using System;
using Cirrious.CrossCore.Converters;
using System.Globalization;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class BoolToFilereferenceBackgroundResourceConverter : MvxValueConverter<bool , int>
    {
        #region implemented abstract members of MvxValueConverter
        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == false)
            {
                return Resource.Drawable.Aktivierungsblock_noFocus;
            }
            return Resource.Drawable.Aktivierungsblock_focus;
        }
        #endregion
    }
}
