/*
 * Shows a single step button in one of two styles, chosen by whether the step is the default.
 * Inject stores the presenter and starts its initialization. Initialize then makes one of the two
 * layout buttons visible, colors it and routes its clicks to the presenter's click command. The
 * remembered default flag lets UpdateEnabledness act on that same button later.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Branding;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.UserStepButton;

internal class UserStepButtonView : ControlBase, IUserStepButtonView
{
    /// <summary>
    /// Records which button Initialize made visible so UpdateEnabledness targets it; stays false
    /// until Initialize runs.
    /// </summary>
    private bool _isDefault = false;

    /// <summary>
    /// Set only by Inject, so Inject must run before any click or ControlPresenter access.
    /// </summary>
    private IUserStepButtonPresenter _presenter = null!;

    public UserStepButtonView(Context context, IAttributeSet attrs)
        : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => this._presenter;

    public void Inject(IUserStepButtonPresenter presenter)
    {
        this._presenter = presenter;

        // Started only after the field is assigned, so anything it triggers on this view can
        // already reach the presenter.
        this._presenter.OnInitialize.Start();
    }

    public void Initialize(string text, bool enabled, bool isDefault, ColorCode buttonColorCode)
    {
        this._isDefault = isDefault;

        if (isDefault)
        {
            InitDefaultButton(text, enabled, buttonColorCode);
        }
        else
        {
            InitNonDefaultButton(text, enabled, buttonColorCode);
        }
    }

    private void InitNonDefaultButton(string text, bool enabled, ColorCode buttonColorCode)
    {
        this.StepButton.Text = text;
        this.StepButton.Enabled = enabled;
        this.StepButton.SetOnClickListener(new ActionClickListener(StepButtonClicked));
        this.StepButton.Visibility = ViewStates.Visible;

        this.StepButton.ColorOutlineButton(buttonColorCode.ToAndroidColor());

        // Hiding the other button keeps one visible: with isDefault false, stepButton shows and
        // defaultStepButton is gone.
        this.DefaultStepButton.Visibility = ViewStates.Gone;
    }

    private void InitDefaultButton(string text, bool enabled, ColorCode buttonColorCode)
    {
        this.DefaultStepButton.Text = text;
        this.DefaultStepButton.Enabled = enabled;
        this.DefaultStepButton.SetOnClickListener(new ActionClickListener(StepButtonClicked));
        this.DefaultStepButton.Visibility = ViewStates.Visible;

        this.DefaultStepButton.ColorButton(buttonColorCode.ToAndroidColor());

        this.StepButton.Visibility = ViewStates.Gone;
    }

    private void StepButtonClicked()
    {
        this._presenter.OnClicked.Run();
    }

    public void UpdateEnabledness(bool enabled)
    {
        // Relies on the stored flag rather than visibility; before Initialize it acts on
        // StepButton.
        View button = this._isDefault ? this.DefaultStepButton : this.StepButton;

        button.Enabled = enabled;
    }

    /// <summary>
    /// Looked up by resource id on every access through the MaterialButton helper, not cached.
    /// </summary>
    private MaterialButton DefaultStepButton => this.MaterialButton(Resource.Id.defaultStepButton);

    private MaterialButton StepButton => this.MaterialButton(Resource.Id.stepButton);
}
