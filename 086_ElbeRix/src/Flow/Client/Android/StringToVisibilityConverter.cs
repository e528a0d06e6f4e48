using Cirrious.CrossCore.Converters;

namespace ElbeRix.Flow.Client.Android
{
    using global::Android.Views;

    /// <summary>
    /// StringToVisibilityConverter
    /// </summary>
    public class StringToVisibilityConverter : MvxValueConverter<string, ViewStates>
    {
        #region Methods

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// Visibility
        /// </returns>
        protected override ViewStates Convert(string value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and empty strings both collapse the view (Gone takes no layout space).
            // Whitespace-only text stays visible.
            return !string.IsNullOrEmpty(value) ? ViewStates.Visible : ViewStates.Gone;
        }
        #endregion
    }
}
