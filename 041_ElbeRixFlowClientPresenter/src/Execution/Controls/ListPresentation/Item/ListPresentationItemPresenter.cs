/*
 * Presents one row of the separated list layout. Initialize passes the row's texts, color and
 * flags to the view, and OnRowClick opens the row's hyperlink as a web link when it has one.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListPresentation.Item
{
	public class ListPresentationItemPresenter : ControlPresenter<IListPresentationItemView>,
		IListPresentationItemPresenter
	{
		private readonly IListPresentationItemQuerist _querist;
		private readonly ILinkHandlingService _linkHandlingService;

		public ListPresentationItemPresenter(IListPresentationItemQuerist querist,
			ILinkHandlingService linkHandlingService)
		{
			_querist = querist;
			_linkHandlingService = linkHandlingService;

			OnRowClick = new ActionStartableCommand(RowClick);
		}

		public IStartableCommand OnRowClick { get; }

		public override void Initialize(IListPresentationItemView view)
		{
			// The fourth argument is the negated first-item flag, which is true for every row
			// after the first in its category; the fifth tells the view whether a hyperlink
			// exists.
			view.Initialize(
				_querist.LargeText(),
				_querist.SmallText(),
				_querist.Color(),
				!_querist.IsFirstItem(),
				_querist.Hyperlink().IsSome(),
				_querist.HasRowStyles());
		}

		private void RowClick()
		{
			_querist.Hyperlink().IfSome(link => _linkHandlingService.HandleLink(link, LinkType.Web));
		}
	}
}
