/*
 * Describes one row of a property grid: its display details, its editable and validity flags, and
 * a factory for its editor control. It can also supply a nested adapter or child items, and the
 * reflecting variant adds the PropertyInfo behind the row.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ElbeRix.Controls.PropertyGrid {
	public interface IReflectingPropertyGridItem : IPropertyGridItem {
		PropertyInfo PropertyInfo {
			get;
		}


	}
	public interface IPropertyGridItem {
		string Name {
			get;
		}

		string Category {
			get;
		}

		Image Image {
			get;
		}


		bool ShowName {
			get;
		}


		/// <summary>
		/// ReadOnly and IsValid are the only settable members here, so they are the item state
		/// callers can change afterwards.
		/// </summary>
		bool ReadOnly {
			get;
			set;
		}

		bool FullWidth {
			get;
		}

		bool IsValid {
			get;
			set;
		}

		string ToolTipText {
			get;
		}

		Control CreateControl();

		IAmazingPropertyGridAdapter SubAdapter {
			get;
		}
		IEnumerable<IPropertyGridItem> Children {
			get;
		}
	}
}
