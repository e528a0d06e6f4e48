/*
 * Supplies the menu selection control's only label, Cancel, read from the Translations instance
 * kept since construction.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings
{
    public class MenuSelectionStrings : IMenuSelectionStrings
    {
        private readonly Translations _translations;

        public MenuSelectionStrings(Translations translations)
        {
            _translations = translations;
        }

        public string Cancel => _translations.Cancel;
    }
}
