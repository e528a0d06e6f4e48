/*
 * View contract for a list presentation category, set up once with its text.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Category
{
    public interface IListPresentationCategoryView
    {
        void Initialize(string text);
    }
}
