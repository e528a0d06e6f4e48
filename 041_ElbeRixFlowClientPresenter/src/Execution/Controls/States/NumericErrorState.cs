/*
 * Validates numeric text for numeric and text input views. The text is normalized to the current
 * culture's decimal separator and minus sign and then parsed as a decimal. Empty text shows no
 * error when allowEmpty is set, but the returned valid flag still reflects only the parse.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.States
{
	using System;
	using System.Globalization;
	using System.Linq;
	using ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput;
	using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;

	public static class NumericErrorState
	{
		private const string InvalidText = "Invalid number input";

		public static (bool valid, decimal number) IsValidNumericInput(this IIndirect<INumericInputView> view, string value, bool allowEmpty)
		{
			var (parsed, number) = CheckInput(value);
			// Because & binds tighter than ||, this reads as parsed || (empty && allowEmpty).
			// Empty text with allowEmpty therefore clears the error display, while the method
			// still returns false.
			view.Post(v => UpdateState(v, parsed || string.IsNullOrEmpty(value) & allowEmpty));

			return (parsed, number);
		}

		public static (bool valid, string value) IsValidNumericInput(this IIndirect<ITextInputView> view, string value, bool allowEmpty)
		{
			var (parsed, number) = CheckInput(value);
			view.Post(v => UpdateState(v, parsed || string.IsNullOrEmpty(value) & allowEmpty));

			// The text view receives the number in invariant form; for example, "1,5" in a comma
			// culture parses to 1.5 and is returned as "1.5".
			return (parsed, parsed ? number.ToString(CultureInfo.InvariantCulture) : string.Empty);
		}

		private static void UpdateState(IControlState control, bool parsed)
		{
			control.UpdateInputState(!parsed, Text(parsed));
		}

		private static (bool valid, decimal number) CheckInput(string value)
		{
			decimal number = 0;
			var parsed = false;
			try
			{
				// Only a decimal point and a leading sign are allowed, so thousands separators,
				// whitespace and exponents fail. The catch turns NormalizeDecimals' exception into
				// a failure, and number stays 0 on any failure.
				parsed = decimal.TryParse(NormalizeDecimals(value),
					NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign,
					CultureInfo.CurrentCulture, out number);
			}
			catch
			{
				parsed = false;
			}

			return (parsed, number);
		}

		private static string NormalizeDecimals(string value) {
			var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			// Text with both separators is rejected as ambiguous; for example, "1.234,5" throws
			// here and ends up invalid.
			if (value.Contains(".") && value.Contains(",")) 
			{
				throw new ArgumentException($"Cannot determine the number format of {value}");
			}
			// Both separators are mapped to the culture's own; for example, with a "," culture,
			// "2.5" becomes "2,5".
			if (decimalSeparator == ".") 
			{
				value = value.Replace(',', '.');
			} 
			else if (decimalSeparator == ",") 
			{
				value = value.Replace('.', ',');
			}
			var negativeSign = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
			// Only text starting with a hyphen is changed, and then every hyphen is replaced by
			// the culture's negative sign when that sign is not a hyphen.
			if (value.StartsWith("-")) {
				if(value[0].ToString() != negativeSign)  {
					value = value.Replace("-", negativeSign);
				}
			}
			return value;
		}

		private static string Text(bool valid)
		{
			return valid ? string.Empty : InvalidText;
		}
	}
}
