/*
 * Sends the presenter to the multiline or the single-line text input mapping, depending on the
 * flag given at construction.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput
{
    public class TextInputSelector : IControlSelector
    {
        private readonly ITextInputPresenter _presenter;
        private readonly bool _multiline;

        public TextInputSelector(ITextInputPresenter presenter, bool multiline)
        {
            _presenter = presenter;
            _multiline = multiline;
        }

        public T Select<T>(IControlMapper<T> mapper) => _multiline ? mapper.TextInputMultiLine(_presenter) : mapper.TextInput(_presenter);
    }
}
