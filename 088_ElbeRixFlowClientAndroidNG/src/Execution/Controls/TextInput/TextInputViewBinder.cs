/*
 * Binds the text input layout to a TextInputView, keeping the presenter in its own interface type
 * so that Bind can pass it to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.TextInput;

public class TextInputViewBinder : ControlBinder<TextInputView>
{
    private readonly ITextInputPresenter _presenter;

    public TextInputViewBinder(ITextInputPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_text_input;

    protected override void Bind(TextInputView view) => view.Inject(_presenter);
}
