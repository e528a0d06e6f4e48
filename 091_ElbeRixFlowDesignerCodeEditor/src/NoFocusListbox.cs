using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.CodeEditor
{
	/// <summary>
	/// A list box that never takes the focus, so typing goes on to the editor while the
	/// autocomplete list is shown.
	/// </summary>
	public class NoFocusListbox : ListBox
	{
		public NoFocusListbox()
		{
			SetStyle(ControlStyles.Selectable, false);
		}
	}
}
