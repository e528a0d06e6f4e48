/*
 * Texts passed to both the list selection and list presentation list views: selection hint,
 * no-data text, total items text, search and OK.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection
{
    public interface IListSelectionStrings
    {
        string SelectionHint { get; }
        string NoDataAvailableText { get; }
        string ListSelectionTotalItemsText { get; }
        string Search { get; }
        string OK { get; }
    }
}
