/*
 * Supplies the grid control's labels from one Translations instance kept since construction, plus
 * a show-more text built from two translations and a count.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Strings
{
    public class GridStrings : IGridStrings
    {
        private readonly Translations _translations;

        public GridStrings(Translations translations)
        {
            _translations = translations;
        }
        /// <summary>
        /// AddText reads AddRow, and DeleteText and DeleteRow both return the same DeleteRow
        /// translation.
        /// </summary>
        public string AddText => _translations.AddRow;
        public string DeleteText => _translations.DeleteRow;
        public string NoData => _translations.NoDataToShow;
        public string DeleteRow => _translations.DeleteRow;
        public string DeleteRows => _translations.DeleteRows;
        public string ConfirmDeleteRow => _translations.ConfirmDeleteRow;
        public string GridRowsPerPageText => _translations.GridRowsPerPageText;
        public string Delete => _translations.Delete;
        public string Cancel => _translations.Cancel;
        public string PreConfirmDeleteRows => _translations.PreConfirmDeleteRows;
        public string EndConfirmDeleteRows => _translations.EndConfirmDeleteRows;
        public string Create => _translations.Create;
        public string Search => _translations.Search;
        public string Done => _translations.Done;

        /// <summary>
        /// Joins Show, the count and MoreRows with single spaces in that fixed order. With Show
        /// "Show", MoreRows "more rows" and 5, the result is "Show 5 more rows". Zero or negative
        /// counts are inserted as given.
        /// </summary>
        public string GetShowMoreText(int howManyMore)
        {
            return $"{_translations.Show} {howManyMore} {_translations.MoreRows}";
        }
    }
}
