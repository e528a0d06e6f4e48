/*
 * Presenter contract for one presented list item, exposing a parameterless row click command.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item
{
    public interface IListPresentationItemPresenter : IControlPresenter<IListPresentationItemView>
    {
        Shared.IStartableCommand OnRowClick { get; }
    }
}
