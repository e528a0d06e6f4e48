/*
 * Drives the screen shown while no server is connected, as a view for its presenter. Inject enrols
 * the activity and starts initialisation. Initialize fills in the address, shows the scanner
 * buttons that are available, lists recent servers and registers for external scans. Every route
 * to connecting (button, keyboard action, history row, scan) ends in Connect handing the field's
 * text to the presenter, and OnDestroy undoes the enrolment and the scan registration.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Google.Android.Material.Button;
using Google.Android.Material.TextField;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Android.NG.Login;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Unconnected;

namespace ElbeRix.Flow.Client.Android.NG.Unconnected
{
    /// <summary>
    /// The first screen while no server is connected: the server address, the servers connected
    /// to before, and a QR code or NFC tag that holds an address. Connecting leads to the login.
    /// </summary>
    [Activity(Label = "Elberix Flow", Theme = "@style/AppTheme", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    public class UnconnectedViewActivity : BaseActivity, IUnconnectedView, IServerHistoryClickListener
    {
        public ScannerToken ReceiverToken { get; set; }

        private IUnconnectedViewPresenter _presenter;
        private PermissionHandler _permissionHandler;
        private IExternalScanner _externalScanner;
        /// <summary>
        /// Holds the token returned by Enrol, so OnDestroy can unenrol from the presenter.
        /// </summary>
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();

        private TextInputEditText ServerAddressField => this.TextInputEditText(Resource.Id.serverAddressField);
        private MaterialButton ConnectButton => this.MaterialButton(Resource.Id.connectButton);
        private MaterialButton QrScannerButton => this.MaterialButton(Resource.Id.qrScannerButton);
        private MaterialButton NfcReaderButton => this.MaterialButton(Resource.Id.nfcReaderButton);
        private LinearLayout HistoryList => this.LinearLayout(Resource.Id.serverHistoryList);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.unconnected_view);

            base.OnCreate(savedInstanceState);

            ViewInjector.Instance.Inject(this);
        }

        public void Inject(IUnconnectedViewPresenter presenter, PermissionHandler permissionHandler)
        {
            _permissionHandler = permissionHandler;
            // Enrolling happens before OnInitialize is started, so the presenter's initialisation
            // finds this view already enrolled.
            _presenterUnenroller.Put(presenter.Enrol(this));
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        public void Initialize(bool isCameraScannerAvailable, bool isNfcReaderAvailable,
            IReadOnlyList<HistoricalFlowServerConnection> history, IExternalScanner externalScanner, IMaybe<string> serverAddress)
        {
            // With no address, the field keeps whatever it already holds.
            serverAddress.IfSome(address => ServerAddressField.Text = address);

            // Gone removes the button from the layout instead of leaving an empty gap.
            QrScannerButton.Visibility = isCameraScannerAvailable ? ViewStates.Visible : ViewStates.Gone;
            NfcReaderButton.Visibility = isNfcReaderAvailable ? ViewStates.Visible : ViewStates.Gone;
            QrScannerButton.SetOnClickListener(new ActionClickListener(() => _presenter.OnRequestServerAddressQrScanner.Run()));
            NfcReaderButton.SetOnClickListener(new ActionClickListener(() => _presenter.OnRequestNfcReader.Run()));
            ConnectButton.SetOnClickListener(new ActionClickListener(Connect));
            ServerAddressField.SetOnEditorActionListener(new EditActionListener(actionId =>
            {
                // Unspecified has the same value as the action a hardware Enter key reports, so
                // pressing Enter also connects.
                if (actionId == ImeAction.Done || actionId == ImeAction.Go || actionId == ImeAction.Unspecified)
                {
                    Connect();
                }
            }));

            // Clearing first keeps a repeated Initialize from listing the servers twice.
            HistoryList.RemoveAllViews();
            foreach (var server in history)
            {
                // Each row reads as the server name followed by its address in parentheses.
                var row = new MaterialButton(this) { Text = $"{server.ServerName} ({server.Address})" };
                // Each foreach pass has its own server variable, so every row's click fills in and
                // connects to its own entry.
                row.SetOnClickListener(new ActionClickListener(() => RecentServerClicked(server)));
                HistoryList.AddView(row);
            }

            // Kept so OnDestroy can unregister this activity from the same scanner it was
            // registered with.
            _externalScanner = externalScanner;
            _externalScanner.RegisterScannerReceiver(this);
        }

        private void Connect()
        {
            _presenter.OnConnect.Start(ServerAddressField.Text);
        }

        public void RecentServerClicked(HistoricalFlowServerConnection historicalServer)
        {
            ServerAddressField.Text = historicalServer.Address.ToString();
            Connect();
        }

        public void AddressScanCompleted(string address)
        {
            ServerAddressField.Text = address;
            Connect();
        }

        /// <summary>
        /// A null or empty scan is dropped without connecting, yet it is still reported as handled.
        /// </summary>
        public ScanReceiverResult OnScanReceived(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                AddressScanCompleted(value);
            }

            return ScanReceiverResult.Handled;
        }

        public void UpdateBusyness(bool busy)
        {
            // Only the connect button is disabled; the progress overlay is optional and is skipped
            // when absent.
            ConnectButton.Enabled = !busy;
            if (busy)
            {
                ProgressOverlay?.Show();
            }
            else
            {
                ProgressOverlay?.Hide();
            }
        }

        public void TransitionToLoginView()
        {
            this.StartActivityClearStackAndFinish(typeof(LoginViewActivity));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The scanner call is null-conditional because Initialize, which sets the scanner, may
            // not have run before the activity is destroyed.
            _presenterUnenroller.Do(u => u.Unenrol());
            _externalScanner?.UnregisterScannerReceiver(this);
        }
    }
}
