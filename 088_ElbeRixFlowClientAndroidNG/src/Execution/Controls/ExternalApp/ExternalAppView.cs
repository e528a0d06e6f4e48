/*
 * Shows a control that starts another app: a prompt, a large and a small text, and a start button
 * whose taps start OnLaunchExternalApp. Initialize sets the prompt and the tap handler once, then
 * calls UpdateControl. UpdateControl is public, so the texts and the button's enabled state can be
 * changed again without wiring another handler.
 */
using Android.Content;
using Android.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ExternalApp;

/// <summary>
/// An app of the device that the step starts: its prompt, texts and start button.
/// </summary>
public class ExternalAppView : ControlBase, IExternalAppView
{
    private IExternalAppPresenter _presenter = null!;

    public ExternalAppView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IExternalAppPresenter presenter, IIconResolver iconResolver)
    {
        _presenter = presenter;
        // The presenter must be stored before OnInitialize starts, because the start button's
        // handler and ControlPresenter read it.
        _presenter.OnInitialize.Start();
    }

    public void Initialize(string prompt, string largeText, string smallText, string icon, bool canRun)
    {
        this.TextView(Resource.Id.externalAppPrompt).Text = prompt;
        this.MaterialButton(Resource.Id.externalAppButton).SetOnClickListener(new ActionClickListener(() => _presenter.OnLaunchExternalApp.Start()));
        UpdateControl(largeText, smallText, canRun);
    }

    public void UpdateControl(string largeText, string smallText, bool canRun)
    {
        this.TextView(Resource.Id.externalAppLarge).Text = largeText;
        this.TextView(Resource.Id.externalAppSmall).Text = smallText;
        // A disabled button takes no taps, so OnLaunchExternalApp does not start while canRun is
        // false.
        this.MaterialButton(Resource.Id.externalAppButton).Enabled = canRun;
    }
}
