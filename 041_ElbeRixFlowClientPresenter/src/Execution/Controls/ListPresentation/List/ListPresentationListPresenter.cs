/*
 * Presents the whole list as one grouped control. The view receives the prompt, a collection of
 * category headers and rows built as it is enumerated, the row-style flag, the data row count and
 * the selection strings. A row click opens the hyperlink at that position as a web link, if there
 * is one.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.List
{
	public class ListPresentationListPresenter : ControlPresenter<IListPresentationListView>,
		IListPresentationListPresenter
	{
		private readonly IListPresentationQuerist _querist;
		private readonly ILinkHandlingService _linkHandlingService;
		private readonly IListSelectionStrings _strings;
		/// <summary>
		/// Holds headers and rows as Either values, with the first type for a category header and
		/// the second for a row; the two lambdas build them only when the view enumerates the
		/// collection.
		/// </summary>
		private readonly ListPresentationItemCollection<Either<ListPresentationListCategory,
				ListPresentationListRow>>
			_items;
		public ListPresentationListPresenter(IListPresentationQuerist querist,
			ILinkHandlingService linkHandlingService,
			IListSelectionStrings strings)
		{
			_querist = querist;
			_linkHandlingService = linkHandlingService;
			_strings = strings;

			OnRowClick = new ActionStartableCommand<ListPresentationPosition>(RowClick);
			_items =
				new ListPresentationItemCollection<Either<ListPresentationListCategory, ListPresentationListRow>>(
					querist,
					index => new ListPresentationListCategory(index, querist),
					pos => new ListPresentationListRow(pos, querist));
		}

		public IStartableCommand<ListPresentationPosition> OnRowClick { get; }

		public override void Initialize(IListPresentationListView view)
		{
			// TotalAmountOfDataRows is passed separately from the collection, whose Count also
			// includes one entry per titled category.
			view.Initialize(
				_querist.Prompt(),
				_items,
				_querist.HasRowStyles(),
				_querist.TotalAmountOfDataRows(),
				_strings);
		}

		private void RowClick(ListPresentationPosition position)
		{
			_querist.Hyperlink(position).IfSome(link =>
				_linkHandlingService.HandleLink(link, LinkType.Web));
		}
	}
}
