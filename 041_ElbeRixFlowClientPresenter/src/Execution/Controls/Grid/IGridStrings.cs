/*
 * Supplies the grid's display strings, from add, delete, create, cancel, done and search labels to
 * delete confirmations and the rows-per-page text. GetShowMoreText is the only member taking an
 * argument, an int count, so its wording can carry that number.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public interface IGridStrings
    {
        string AddText { get; }
        string DeleteText { get; }
        string NoData { get; }
        string DeleteRow { get; }
        string DeleteRows { get; }
        string ConfirmDeleteRow { get; }
        string GridRowsPerPageText { get; }
        string Delete { get; }
        string Cancel { get; }
        string Done { get; }
        string Create { get; }
        string Search { get; }
        string PreConfirmDeleteRows { get; }
        string EndConfirmDeleteRows { get; }

        string GetShowMoreText(int howManyMore);
    }
}
