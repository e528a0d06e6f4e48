/*
 * Presents a link control. It fills the view from the link querist, and when the view starts
 * OnRequestOpenLink it passes the link address and type to the link handling service.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Link
{
	public class LinkPresenter : ControlPresenter<ILinkView>, ILinkPresenter
	{
		public LinkPresenter(ILinkQuerist querist, ILinkHandlingService linkHandlingService)
		{
			Querist = querist;
			LinkHandlingService = linkHandlingService;
			
			OnRequestOpenLink = new ActionStartableCommand(OpenLinkRequest);
		}

		private ILinkQuerist Querist { get; }

		private ILinkHandlingService LinkHandlingService { get; }

		public IStartableCommand OnRequestOpenLink { get; }

		public override void Initialize(ILinkView view)
		{
			view.Initialize(Querist.LargeText(), Querist.SmallText(), Querist.Type());
		}

		/// <summary>
		/// Address and type are read when the click happens, so the querist's current values are
		/// used.
		/// </summary>
		private void OpenLinkRequest()
		{
			LinkHandlingService.HandleLink(Querist.LinkAddress(), Querist.Type());
		}
	}
}
