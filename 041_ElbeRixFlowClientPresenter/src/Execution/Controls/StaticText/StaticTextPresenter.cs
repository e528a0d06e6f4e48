/*
 * Passes the querist's text and the focus flag to the view once on Initialize; it has no update
 * path afterwards.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText
{
	public class StaticTextPresenter : ControlPresenter<IStaticTextView>, IStaticTextPresenter
	{
		private readonly IStaticTextQuerist _querist;
		private readonly bool _focusable;

		public StaticTextPresenter(IStaticTextQuerist querist, bool focusable)
		{
			_querist = querist;
			_focusable = focusable;
		}

		public override void Initialize(IStaticTextView view)
		{
			view.Initialize(_querist.Text(), _focusable);
		}
	}
}
