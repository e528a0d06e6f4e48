/*
 * Lets a mapper produce its result for this control through the mapper's StaticText case, passing
 * the wrapped presenter.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText
{
	public class StaticTextSelector : IControlSelector
	{
		private readonly IStaticTextPresenter _presenter;

		public StaticTextSelector(IStaticTextPresenter presenter)
		{
			_presenter = presenter;
		}

		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.StaticText(_presenter);
		}
	}
}
