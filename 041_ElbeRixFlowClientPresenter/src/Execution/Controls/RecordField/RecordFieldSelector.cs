/*
 * Lets a mapper produce its result for this control through the mapper's RecordField case, passing
 * the wrapped presenter.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField
{
	public class RecordFieldSelector : IControlSelector
	{
		private readonly IRecordFieldPresenter _presenter;

		public RecordFieldSelector(IRecordFieldPresenter presenter)
		{
			_presenter = presenter;
		}
		
		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.RecordField(_presenter);
		}
	}
}
