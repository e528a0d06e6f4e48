/*
 * Binding converter from bool to a drawable resource ID: true selects Aktivierungsblock_focus, the
 * same drawable the file-reference converter uses for true, and false selects launcher_bar.
 */
using System;
using Cirrious.CrossCore.Converters;
using System.Globalization;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class ExternalAppLauncherBackgroundValueConverter : MvxValueConverter<bool , int>
    {
        #region implemented abstract members of MvxValueConverter
        protected override int Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? Resource.Drawable.Aktivierungsblock_focus : Resource.Drawable.launcher_bar;
        }
        #endregion
    }
}
