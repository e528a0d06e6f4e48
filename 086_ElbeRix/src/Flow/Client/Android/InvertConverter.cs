/*
 * Flips a boolean binding value from the view model for the view, and supports only that one
 * direction.
 */
using System;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace ElbeRix.Flow.Client.Android
{
	public class InvertConverter : IMvxValueConverter
	{
		#region IMvxValueConverter implementation

		public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Unboxing throws if value is null or not a bool.
			return !((bool) value);
		}

		public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException ();
		}

		#endregion
	}
}
