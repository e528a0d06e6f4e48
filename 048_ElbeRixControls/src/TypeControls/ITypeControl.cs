/*
 * Contract for a value editor that can be filled, optionally silently, and focused; the delegate
 * reports new values.
 */
using System.Windows.Forms;

namespace ElbeRix.Controls.TypeControls {
	public interface ITypeControl {
		void SetValue(object currentValue, bool silent);

		void SetFocus();

		Control Instance {
			get;
		}
	}
	public delegate void TypeControlValueChanged(object value, bool isScriptValue);
}
