/*
 * Lets a mapper produce its result for this control through the mapper's Signature case, passing
 * the wrapped presenter.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature
{
	public class SignatureSelector : IControlSelector
	{
		private readonly ISignaturePresenter _presenter;

		public SignatureSelector(ISignaturePresenter presenter)
		{
			_presenter = presenter;
		}

		public T Select<T>(IControlMapper<T> mapper)
		{
			return mapper.Signature(_presenter);
		}
	}
}
