/*
 * Runs the credential entry step of login. OnCreate reads the user ID, login type, OIDC token and
 * server address from the launching intent. On the first OnStart, ViewInjector wires in a
 * presenter through Inject. The presenter then drives the screen through the ICredentialsView
 * callbacks: enabling sign-in, showing errors, and moving on to the home screen or back to login.
 * Password edits, done actions and external scanner values go to the presenter, and login runs
 * behind the progress overlay.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.Content.Res;
using Google.Android.Material.TextField;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Dialog;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Home;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using Android.Graphics;

namespace ElbeRix.Flow.Client.Android.MVP.Login.Credential;

[Activity(Label = "Elberix Flow",
Theme = "@style/AppTheme",
WindowSoftInputMode = global::Android.Views.SoftInput.StateHidden | global::Android.Views.SoftInput.AdjustResize)]
public class CredentialViewActivity : BaseActivity, ICredentialsView, IPasswordChangeListener, IExternalScannerReceiver
{
    private string _userId;
    private string _token;
    private FlowServerAddress _serverAddress;
    private LoginType _loginType;
    private IExternalScanner _externalScanner;
    private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
    private ProgressOverlay _progressOverlay;
    private ICredentialsViewPresenter _presenter;
    private DialogViewer _dialogViewer;

    public ScannerToken ReceiverToken { get; set; }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        // Each required extra throws ProgrammerSanityException when it cannot be read, so the
        // screen cannot start without the values handed to the presenter.
        _userId = Intent?.Extras?.GetString(CredentialViewBundleKeys.UserIdKey) ?? throw new ProgrammerSanityException("User ID was not in intent or arguments bundle");
        _loginType = (LoginType)(Intent?.Extras?.GetInt(CredentialViewBundleKeys.LoginTypeKey) ?? throw new ProgrammerSanityException("Login type was not in intent or arguments bundle"));
        _token = Intent?.Extras?.GetString(CredentialViewBundleKeys.OidcTokenKey) ?? throw new ProgrammerSanityException("Oidc Token Key was not in intent or arguments bundle");
        var address = Intent?.Extras?.GetString(CredentialViewBundleKeys.ServerAddressKey) ?? throw new ProgrammerSanityException("Server address was not in intent or arguments bundle"); ;
        _serverAddress = new FlowServerAddress(address);

        SetContentView(Resource.Layout.Page_Credential);
        _progressOverlay = new ProgressOverlay(this, 0);
        _dialogViewer = new DialogViewer(this);

        base.OnCreate(savedInstanceState);
    }

    protected override void OnStart()
    {
        base.OnStart();

        // Presenter wiring runs on the first start, after base.OnStart, using the values read in
        // OnCreate.
        if (_presenter == null)
            ViewInjector.Instance.Inject(_serverAddress, _userId, _loginType, _token, this);

        var loginUserView = this.TextView(Resource.Id.currentLoginUser);
        loginUserView.Text = _userId ?? string.Empty;

        // Tints each compound drawable of the user label with the dark brand colour; SrcIn keeps
        // each icon's shape and replaces its colours, and sides with no drawable are skipped.
        loginUserView.GetCompoundDrawables().ForEach(d => {
            if (d == null) return;
            d.SetColorFilter(new global::Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.elberix_blue_dark)), PorterDuff.Mode.SrcIn); 
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _presenterUnenroller?.Do(u => u.Unenrol());
        _externalScanner?.UnregisterScannerReceiver(this);
    }

    public void Inject(ICredentialsViewPresenter presenter)
    {
        // The unenroller returned by Enrol is held in a single-use slot and released in OnDestroy;
        // enrolment is done before OnInitialize is started.
        _presenterUnenroller.Put(presenter.Enrol(this));

        _presenter = presenter;

        _presenter.OnInitialize.Start();
    }

    /// <summary>
    /// Looked up from the layout on every access rather than cached.
    /// </summary>
    private Button SignInButton => this.Button(Resource.Id.signInButton);

    private Button CancelButton => this.Button(Resource.Id.cancelButton);

    private void SignInButtonClicked()
    {
        _presenter.OnLogin.InLoadMask(_progressOverlay).Run();
    }

    public void DisplayCredentialError(string message)
    {
        _dialogViewer.ShowMessageDialog(message, Actually.No<string>(), Actually.No<IStartableCommand>());
    }

    public void TransitionToHomeView()
    {
        this.StartActivityClearStackAndFinish(typeof(HomeNavControllerActivity));
    }

    public void UpdateCanLogin(bool canLogin)
    {
        SignInButton.Enabled = canLogin;
    }

    public void OnPasswordChanged(RequiredCredential credential, string password)
    {
        // Each change is sent paired with the credential it belongs to, so the presenter can hold
        // a separate value per required credential.
        _presenter.OnEnterPassword.Start(new CredentialEntry(credential, password));
    }

    public void OnPasswordDoneAction()
    {
        // Finishing the last password field runs login the same way as the sign-in button, behind
        // the progress overlay.
        _presenter.OnLogin.InLoadMask(_progressOverlay).Run();
    }

    public ScanReceiverResult OnScanReceived(string value)
    {
        // Scanned text goes into the focused EditText or, when none has focus, into the password
        // input of the first credential row; a missing container gives Failed.
        var container = this.LinearLayout(Resource.Id.credentialsContainer);
        var currentFocus = this.CurrentFocus as EditText;

        if (container == null)
            return ScanReceiverResult.Failed;

        if (currentFocus == null)
            currentFocus = container.GetChildAt(0)?.FindViewById<TextInputEditText>(Resource.Id.systemPasswordInput);
        
        if (currentFocus != null)
        {
            currentFocus.Text = value;

            // A row input's Tag holds its index in the container. With three rows, tag "1" moves
            // focus to row 2's input, while tag "2" meets 2 + 1 == 3 and runs login; a tag of -1
            // or a non-numeric tag only fills the field.
            var showNextCredential = int.TryParse((currentFocus.Tag)?.ToString() ?? string.Empty, out var i);
            if (showNextCredential
                && i is int differenceInParent and not -1)
            {
                if (differenceInParent + 1 == container.ChildCount)
                    OnPasswordDoneAction();
                else
                    container.GetChildAt(differenceInParent + 1)?.FindViewById<TextInputEditText>(Resource.Id.systemPasswordInput)?.RequestFocus();
            }
        }

        // Success is returned whenever the container exists, even if no input was found to fill.
        return ScanReceiverResult.Success;
    }

    public void Eject()
    {
        // Returns to the login screen with the back stack cleared, as TransitionToHomeView does
        // for the home screen.
        this.StartActivityClearStackAndFinish(typeof(LoginViewActivity));
    }
}
