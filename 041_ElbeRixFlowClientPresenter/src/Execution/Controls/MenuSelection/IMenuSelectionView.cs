/*
 * View contract for a menu selection; Update takes only the values and the selected index, not the
 * prompt or strings.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection
{

    public interface IMenuSelectionView
    {
        void Initialize(string prompt, IReadOnlyList<string> values, int selectedIndex, IMenuSelectionStrings strings, bool takeFocus);
        void Update(IReadOnlyList<string> values, int selectedIndex);
    }
}
