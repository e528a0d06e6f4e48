/*
 * Binds the numeric input layout to a NumericInputView, keeping the presenter in its own interface
 * type so that Bind can pass it to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.NumericInput;

public class NumericInputViewBinder : ControlBinder<NumericInputView>
{
    private readonly INumericInputPresenter _presenter;

    public NumericInputViewBinder(INumericInputPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_numeric_input;

    protected override void Bind(NumericInputView view) => view.Inject(_presenter);
}
