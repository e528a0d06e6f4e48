/*
 * Runs the credential-entry screen. OnCreate reads the user ID, login type, OIDC token and server
 * address from the launching intent. OnStart then has ViewInjector attach a presenter. Initialize
 * builds one input row per credential entry and registers with the external scanner. Password
 * edits and sign-in go back to the presenter as commands. Scanned values fill an input and move
 * focus along the rows. OnDestroy releases the presenter enrolment and the scanner registration.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using Google.Android.Material.ProgressIndicator;
using Google.Android.Material.TextField;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System;
using static Android.Views.View;
using ScannerToken = ElbeRix.Flow.Client.Presenter.Scanner.ScannerToken;

namespace ElbeRix.Flow.Client.Android.NG.Login.Credential;

[Activity(
    Label = "Elberix Flow",
    WindowSoftInputMode = SoftInput.StateVisible | SoftInput.AdjustResize,
    Theme = "@style/AppTheme"
)]
public class CredentialViewActivity : BaseActivity, ICredentialsView, IPasswordChangeListener, IExternalScannerReceiver
{
    private string _userId;
    private string _token;
    private FlowServerAddress _serverAddress;
    private LoginType _loginType;
    private IExternalScanner _externalScanner;
    public ScannerToken ReceiverToken { get; set; }

    private ProgressOverlay _progressOverlay;
    private ICredentialsViewPresenter _presenter;
    private DialogViewer _dialogViewer;

    private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();

    protected override void OnCreate(Bundle savedInstanceState)
    {
        // All four extras are required, and a missing one throws ProgrammerSanityException before
        // any layout is set.
        _userId = (Intent?.Extras?.GetString(CredentialViewBundleKeys.UserIdKey))
             ?? throw new ProgrammerSanityException("User ID was not in intent or arguments bundle");

        // The login type travels as an int extra and is cast to the LoginType enum here.
        _loginType = (LoginType)(Intent?.Extras.GetInt(CredentialViewBundleKeys.LoginTypeKey)
            ?? throw new ProgrammerSanityException("Login type was not in intent or arguments bundle"));

        _token = (Intent?.Extras?.GetString(CredentialViewBundleKeys.OidcTokenKey))
             ?? throw new ProgrammerSanityException("Oidc Token Key was not in intent or arguments bundle");

        var serverAddress = (Intent?.Extras?.GetString(CredentialViewBundleKeys.ServerAddressKey))
               ?? throw new ProgrammerSanityException("Server address was not in intent or arguments bundle");

        _serverAddress = new FlowServerAddress(serverAddress);

        SetContentView(Resource.Layout._credentialView);

        _progressOverlay = new ProgressOverlay(this);
        _dialogViewer = new DialogViewer(this);

        base.OnCreate(savedInstanceState);
    }
    protected override void OnStart()
    {
        base.OnStart();

        // OnStart runs each time the activity comes back to the foreground. Inject sets
        // _presenter, so this null check means injection happens only once per activity instance.
        if (_presenter == null)
            ViewInjector.Instance.Inject(_serverAddress, _userId, _loginType, _token, this);

        var displayMessage = this.TextView(Resource.Id.login_displaymessage);
        displayMessage.Text = _userId ?? string.Empty;

        // The drawables around the user ID are tinted with foreFour. API 29 and later use
        // BlendModeColorFilter, and older versions use the PorterDuff overload.
        displayMessage.GetCompoundDrawables().ForEach(d => {
            if (OperatingSystem.IsAndroidVersionAtLeast(29))
            {
                d?.SetColorFilter(new BlendModeColorFilter(new Color(ContextCompat.GetColor(this, Resource.Color.foreFour)), BlendMode.SrcIn));
            }
            else
            {
                d?.SetColorFilter(new Color(ContextCompat.GetColor(this, Resource.Color.foreFour)), PorterDuff.Mode.SrcIn);
            }
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Runs the Unenroller that Inject stored, detaching this view from the presenter; the
        // scanner registration made in Initialize is undone after it.
        _presenterUnenroller?.Do(u=>u.Unenrol());
        _externalScanner?.UnregisterScannerReceiver(this);
    }

    public void Inject(ICredentialsViewPresenter presenter)
    {
        // Enrol's Unenroller is kept for OnDestroy. _presenter is assigned before OnInitialize
        // starts, so the click and password handlers can use it from then on.
        _presenterUnenroller.Put(presenter.Enrol(this));
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(IReadOnlyList<CredentialEntry> credentialEntries, bool canLogin, IExternalScanner externalScanner)
    {
        var container = this.LinearLayout(Resource.Id.passwordcredentials_container);
        // Old rows are cleared so that a repeated Initialize does not stack duplicate credential
        // inputs.
        container.RemoveAllViews();
        new CredentialsAdapter(credentialEntries, this, LayoutInflater).Insert(container);

        SignInButton.SetOnClickListener(new ActionClickListener(SignInButtonClicked));
        CancelButton.SetOnClickListener(new ActionClickListener(Eject));
        UpdateCanLogin(canLogin);

        _externalScanner = externalScanner;
        // From here on OnScanReceived receives scanned values until OnDestroy unregisters this
        // receiver.
        _externalScanner.RegisterScannerReceiver(this);
    }

    /// <summary>
    /// These properties look the button up again on every access rather than caching it.
    /// </summary>
    private Button SignInButton => this.Button(Resource.Id.signinButton);
    private Button CancelButton => this.Button(Resource.Id.cancelButton);

    private void SignInButtonClicked()
    {
        // Runs the presenter's login command while the progress overlay masks the screen.
        _presenter.OnLogin.InLoadMask(_progressOverlay).Run();
    }

    public void DisplayCredentialError(string message)
    {
        _dialogViewer.ShowMessageDialog(
            message,
            Actually.No<string>(),
            Actually.No<IStartableCommand>());
    }

    public void TransitionToHomeView()
    {
        // Clearing the stack means Back cannot return to this credential screen after login.
        this.StartActivityClearStackAndFinish(typeof(HomeNavControllerActivity));
    }

    public void UpdateCanLogin(bool canLogin)
    {
        SignInButton.Enabled = canLogin;
    }

    public void OnPasswordChanged(RequiredCredential credential, string password)
    {
        // Each edit sends the whole current text, paired with its credential, to the presenter.
        _presenter.OnEnterPassword.Start(new CredentialEntry(credential, password));
    }

    public void OnPasswordDoneAction()
    {
        // The keyboard's done action logs in the same way the sign-in button does.
        _presenter.OnLogin.InLoadMask(_progressOverlay).Run();
    }

    public ScanReceiverResult OnScanReceived(string value)
    {
        var container = this.LinearLayout(Resource.Id.passwordcredentials_container);

        // This is the only path that reports NotHandled. Every other case returns Handled, even
        // when no input was found to fill.
        if (container == null)
            return ScanReceiverResult.NotHandled;

        // The focused input is preferred, and if nothing has focus the scan goes into the first
        // row's input.
        var editText = CurrentFocus as EditText;

        if (editText == null)
        {
            editText = container.GetChildAt(0)
                ?.FindViewById<TextInputEditText>(Resource.Id.passwordcredential_input);
        }

        if (editText != null)
        {
            editText.Text = value;
            // The tag is read as the row index. A missing or non-numeric tag, or -1, fills the
            // input without moving on. For example, with 3 rows a tag of 2 gives 2+1 == 3, so
            // login runs, while a tag of 0 moves focus to row 1.
            int? tag = int.TryParse(editText.Tag?.ToString() ?? string.Empty, out var t) ? t : null;
            if (tag.HasValue && tag.Value != -1)
            {
                if (tag.Value + 1 == container.ChildCount)
                {
                    OnPasswordDoneAction();
                }
                else
                {
                    container.GetChildAt(tag.Value + 1)
                        ?.FindViewById<TextInputEditText>(Resource.Id.passwordcredential_input)
                        ?.RequestFocus();
                }
            }
        }

        return ScanReceiverResult.Handled;
    }

    public void Eject()
    {
        // Cancel uses this to return to LoginViewActivity with the back stack cleared.
        this.StartActivityClearStackAndFinish(typeof(LoginViewActivity));
    }
}
