/*
 * Wraps a disclosure button presenter for the mapper's ListSelectionDisclosureButton method, so
 * each mapper decides how to render the button.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Disclosure
{
	public class ListSelectionDisclosureButtonSelector : IControlSelector
	{
		private readonly IListSelectionDisclosureButtonPresenter _presenter;

		public ListSelectionDisclosureButtonSelector(IListSelectionDisclosureButtonPresenter presenter)
		{
			_presenter = presenter;
		}

		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.ListSelectionDisclosureButton(_presenter);
		}
	}
}
