/*
 * Decides whether a control gets initial input focus: only when the auto-focus preference is on
 * and the control is the first of the given controls.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Logic
{
    public class AutoFocusControlHandler : IAutoFocusControlHandler
    {
        private readonly IPreferences _preferences;

        public AutoFocusControlHandler(IPreferences preferences)
        {
            _preferences = preferences;
        }

        public bool ShouldFocusControl(IEnumerable<InteractionItem> controls, InteractionItem control)
        {
            if (_preferences.AutoFocusInputField)
            {
                // Null or empty controls yield false; with controls [A, B], A returns true and B
                // false, judged by the first item's Equals.
                return controls?.FirstOrDefault()?.Equals(control) ?? false;
            }

            return false;
        }
    }
}
