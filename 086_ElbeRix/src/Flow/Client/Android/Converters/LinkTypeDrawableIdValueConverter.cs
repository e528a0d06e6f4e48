/*
 * Maps a link type string to a fixed integer for bindings. Matching is exact and case-sensitive,
 * so null, "email" or any other unlisted string falls to the default constant.
 */
using System;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Droid.Platform;

namespace ElbeRix.Flow.Client.Android.Converters
{

    public class LinkTypeDrawableIdValueConverter : MvxValueConverter<string, int>
    {
        protected override int Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case "Address": return 2130837510;
                case "Email": return 2130837592;
                case "Web": return 2130837644;
                case "Phone": return 2130837611;
                default:return 2130837527;
            }
        }
    }
}
