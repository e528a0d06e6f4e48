/*
 * Lets a mapper pick its result for this control kind by calling its CombinedUserStepButtons
 * method with the wrapped buttons presenter.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public class CombinedUserStepButtonSelector : IControlSelector
    {
        private readonly ICombinedUserStepButtonsPresenter _presenter;

        public CombinedUserStepButtonSelector(ICombinedUserStepButtonsPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper)
        {
            return mapper.CombinedUserStepButtons(_presenter);
        }
    }
}
