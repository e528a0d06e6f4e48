/*
 * Supplies the list selection control's hint, no-data text, total-items text, search label and OK
 * label. Each is read from the constructor's Translations instance under the translation of the
 * same name.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings
{
    public class ListSelectionStrings : IListSelectionStrings
    {
        private readonly Translations _translations;

        public ListSelectionStrings(Translations translations) {
            _translations = translations;
        }

        public string SelectionHint => _translations.SelectionHint;

        public string NoDataAvailableText => _translations.NoDataAvailableText;

        public string ListSelectionTotalItemsText => _translations.ListSelectionTotalItemsText;

        public string Search => _translations.Search;

        public string OK => _translations.OK;
    }
}
