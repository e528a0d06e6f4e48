/*
 * Supplies the menu prompt, its value list, the selected index, and flags about the empty option
 * and output acceptance.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection
{
    public interface IMenuSelectionQuerist
    {
        string Prompt();
        IReadOnlyList<string> Values();
        int SelectedIndex();
        bool HasEmptyOption();
        bool AllowEmptyOption();
        bool IsOutputAcceptable();
    }
}
