/*
 * Validates URL text for a text input view: the text must be an absolute URI with the http or
 * https scheme. The view's error state is posted, and the method returns the URI text or an empty
 * string.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.States
{
	using System;
	using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;

	public static class UrlErrorState
	{
		private const string InvalidText = "Invalid URL input";

		public static (bool valid, string number) IsValidUrlInput(this IIndirect<ITextInputView> view, string value)
		{
			var (parsed, number) = CheckInput(value);
			view.Post(v => UpdateState(v, parsed));
			return (parsed, number);
		}

		private static void UpdateState(IControlState control, bool parsed)
		{
			control.UpdateInputState(!parsed, Text(parsed));
		}

		private static (bool parsed, string number) CheckInput(string value)
		{
			var validUri = Uri.TryCreate(value, UriKind.Absolute, out var uri) &&
						   (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);

			return (validUri, validUri ? uri.ToString() : string.Empty);
		}

		private static string Text(bool valid)
		{
			return valid ? string.Empty : InvalidText;
		}
	}
}
