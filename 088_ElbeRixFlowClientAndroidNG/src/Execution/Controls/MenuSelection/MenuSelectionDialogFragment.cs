/*
 * Shows a menu selection as an alert dialog, with the prompt as its title and one entry per value.
 * Tapping an entry passes that entry's index to the callback given to NewInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.MenuSelection
{
    /// <summary>
    /// The values of a menu selection as a dialog; the picked index goes to the callback.
    /// </summary>
    public class MenuSelectionDialogFragment : DialogFragment
    {
        private Action<int> _onItemSelection;
        private string _prompt;
        private int _selectedIndex;
        private IReadOnlyList<string> _values;

        /// <summary>
        /// The four fields are set here, through an object initializer on a new fragment.
        /// </summary>
        public static MenuSelectionDialogFragment NewInstance(Action<int> onItemSelection, string prompt, int selectedIndex, IReadOnlyList<string> values) =>
            new() { _onItemSelection = onItemSelection, _prompt = prompt, _selectedIndex = selectedIndex, _values = values };

        /// <summary>
        /// e.Which is the zero-based index of the tapped entry, so tapping the third value passes
        /// 2.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedInstanceState) =>
            new global::Android.App.AlertDialog.Builder(Activity)
                .SetTitle(_prompt)
                .SetItems(_values.ToArray(), (_, e) => _onItemSelection(e.Which))
                .Create();
    }
}
