/*
 * Dispatches a link presenter to the mapper's Link method, so each mapper builds its own result
 * for link controls.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Link
{
	public class LinkSelector : IControlSelector
	{
		private readonly ILinkPresenter _presenter;

		public LinkSelector(ILinkPresenter presenter)
		{
			_presenter = presenter;
		}

		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.Link(_presenter);
		}
	}
}
