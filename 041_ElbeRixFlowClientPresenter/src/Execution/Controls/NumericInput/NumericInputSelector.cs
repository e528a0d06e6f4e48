/*
 * Lets a mapper produce its result for this control by calling the mapper's NumericInput case with
 * the wrapped presenter.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput
{
	public class NumericInputSelector : IControlSelector
	{
		private readonly INumericInputPresenter _presenter;

		public NumericInputSelector(INumericInputPresenter presenter)
		{
			_presenter = presenter;
		}
		
		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.NumericInput(_presenter);
		}
	}
}
