/*
 * Binding converter that appends the binding parameter to the bound string: "row" with parameter
 * "_7" gives "row_7"; a parameter that is not a string counts as null and leaves the value
 * unchanged.
 */
using System;
using Cirrious.CrossCore.Converters;
using System.Globalization;

namespace ElbeRix.Flow.Client.Android.Converters
{
    public class ElementIdConverter : MvxValueConverter<string, string>
    {
        #region implemented abstract members of MvxValueConverter

        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            var elementId = parameter as String;
            return value + elementId;
        }

        #endregion
    }
}
