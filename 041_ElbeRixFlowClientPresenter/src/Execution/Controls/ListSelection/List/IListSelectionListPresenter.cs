/*
 * Presenter contract for the full selection list: category toggles and long toggles carry a
 * category position, item toggles a row position, filtering a string, and camera scanning is a
 * parameterless IUICommand.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List
{
    public interface IListSelectionListPresenter : IControlPresenter<IListSelectionListView>
    {
        Shared.IStartableCommand<ListSelectionCategoryPosition> OnToggleCategory { get; }
        Shared.IStartableCommand<ListSelectionCategoryPosition> OnLongToggleCategory { get; }
        Shared.IStartableCommand<ListSelectionPosition> OnToggleSelected { get; }
        Shared.IStartableCommand<string> OnChangeFilter { get; }
        Shared.IUICommand OnRequestCameraScanner { get; }
    }
}
