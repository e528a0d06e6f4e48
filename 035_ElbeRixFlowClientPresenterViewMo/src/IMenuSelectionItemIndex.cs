/*
 * Exposes an item's position; ListItem returns its list index.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public interface IMenuSelectionItemIndex
    {
        int GetIndex();
    }
}
