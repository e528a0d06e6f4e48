/*
 * Supplies one list category's text, the single value IListPresentationCategoryView.Initialize
 * takes.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category
{
    public interface IListPresentationCategoryQuerist
    {
        string Text();
    }
}
