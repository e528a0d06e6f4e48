/*
 * Validates email text for a text input view. The text is accepted only if it parses as a
 * MailAddress whose Address equals the input exactly. The view's error state is posted, and the
 * valid text or an empty string is returned.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.States
{
	using System.Net.Mail;
	using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;

	public static class EmailErrorState
	{
		private const string InvalidText = "Invalid Email input";

		public static (bool valid, string value) IsValidEmailInput(this IIndirect<ITextInputView> view, string value)
		{
			var (parsed, number) = CheckInput(value);
			view.Post(v => UpdateState(v, parsed));
			return (parsed, parsed ? number : string.Empty);
		}

		private static void UpdateState(IControlState control, bool parsed)
		{
			control.UpdateInputState(!parsed, Text(parsed));
		}

		private static (bool parsed, string number) CheckInput(string value)
		{
			try
			{
				var mailAddress = new MailAddress(value);
				return (mailAddress.Address == value, (mailAddress.Address == value) ? value : string.Empty);
			}
			catch
			{
				// The MailAddress constructor throws for null, empty or malformed input, and each
				// of these is reported as invalid with an empty value.
				return (false, string.Empty);
			}
		}

		private static string Text(bool valid)
		{
			return valid ? string.Empty : InvalidText;
		}
	}
}
