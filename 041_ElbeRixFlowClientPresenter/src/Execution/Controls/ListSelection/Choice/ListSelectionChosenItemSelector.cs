/*
 * Wraps a chosen-entry presenter for the mapper's ListSelectionChosenItem method and keeps the
 * entry's position beside it; Select does not use the position, which is only exposed as a
 * property.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Choice
{
	internal class ListSelectionChosenItemSelector : IControlSelector
	{
		private readonly IListSelectionChosenItemPresenter _presenter;

		public ListSelectionChosenItemSelector(IListSelectionChosenItemPresenter presenter,
			ListSelectionPosition position)
		{
			_presenter = presenter;
			Position = position;
		}

		public ListSelectionPosition Position { get; }

		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.ListSelectionChosenItem(_presenter);
		}
	}
}
