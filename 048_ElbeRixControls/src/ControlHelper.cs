using System.Windows.Forms;

namespace ElbeRix.Controls
{
    public static class ControlHelper
    {
        /// <summary>The nearest control of type T that holds the control, or null.</summary>
        public static T FindParentControl<T>(this Control control) where T : Control
        {
            for (var parent = control.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is T found)
                    return found;
            }
            return null;
        }

        /// <summary>Moves the right edge to x, keeping the left edge.</summary>
        public static void SetRight(this Control control, int x)
        {
            control.Width = x - control.Left;
        }
    }
}
