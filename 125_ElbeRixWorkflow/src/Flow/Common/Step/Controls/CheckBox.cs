/*
 * A check box control with its value, its prompt text and a flag saying it must be checked.
 */
namespace ElbeRix.Flow.Common.Step.Controls
{
	public class CheckBox : Control
	{
		public bool Value
		{
			get;
			set;
		}

		public string Prompt
		{
			get;
			set;
		}

		public bool MustBeChecked
		{
			get;
			set;
		}
	}
}
