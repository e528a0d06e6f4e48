using ElbeRix.Flow.Client.Presenter.Home.Contextual;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public partial class ContextualMenuViewModel
    {
        /// <summary>
        /// A chosen menu item goes to the presenter after the home transition state is recorded.
        /// </summary>
        private void ContextualItemClicked(ContextualMenuItemType type) =>
            _ = SetStateAndRun(() =>
            {
                _presenter.OnItemClicked.Start(type);
                return Task.CompletedTask;
            });
    }
}
