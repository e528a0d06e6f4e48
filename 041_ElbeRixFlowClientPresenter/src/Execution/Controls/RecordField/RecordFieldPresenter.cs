/*
 * Shows a record field: the prompt, text, big text and focus flag are passed to the view once on
 * Initialize. The refresh subscribable is handed to the base class, and UpdateView posts only the
 * querist's current text. Because of this, the prompt and big text are not refreshed after
 * initialization.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField
{
	using ElbeRix.Flow.Client.Presenter.Shared;

	public class RecordFieldPresenter : RefreshableControlPresenter<IRecordFieldView>, IRecordFieldPresenter
	{
		private readonly bool _focusable;
		private readonly IRecordFieldQuerist _querist;

		public RecordFieldPresenter(IRecordFieldQuerist querist, ISubscribable refreshValueSubscribable, bool focusable) :
			base(refreshValueSubscribable)
		{
			_focusable = focusable;
			_querist = querist;
		}

		public override void Initialize(IRecordFieldView view)
		{
			view.Initialize(_querist.Prompt(), _querist.Text(), _querist.BigText(), _focusable);
		}

		protected override void UpdateView()
		{
			View.Post(v =>
			{
				v.UpdateValue(_querist.Text());
			});
		}
	}
}
