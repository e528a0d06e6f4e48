/*
 * Passes its menu selection presenter to the mapper's MenuSelection method and returns what that
 * method produces.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection
{
    public class MenuSelectionSelector : IControlSelector
    {
        private readonly IMenuSelectionPresenter _presenter;

        public MenuSelectionSelector(IMenuSelectionPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) => mapper.MenuSelection(_presenter);
    }
}
