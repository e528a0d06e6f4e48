/*
 * Binds the signature layout to a SignatureView, keeping the presenter in its own interface type
 * so that Bind can pass it to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Signature;

public class SignatureViewBinder : ControlBinder<SignatureView>
{
    private readonly ISignaturePresenter _presenter;

    public SignatureViewBinder(ISignaturePresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_signature;

    protected override void Bind(SignatureView view) => view.Inject(_presenter);
}
