/*
 * Dialog for pairing an external Bluetooth barcode scanner. It shows a pairing barcode while no
 * scanner is connected, and the scanner's name and serial number once one is. OnCreateView
 * inflates the layout and creates the view bag that every view property reads through. Inject
 * receives the services, labels the buttons, registers a receiver for bond-state broadcasts and
 * wires both buttons, then starts PairWithZebraScanner. That method requests the Bluetooth
 * permission, enables Bluetooth, initializes the scanner service, subscribes to its connection
 * events and refreshes the UI. Both the connected and disconnected events close the dialog.
 * OnDestroy disposes the bag, unregisters the receiver and removes the event handlers.
 */
using System;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Bluetooth;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Framework.Util;
using Color    = Android.Graphics.Color;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using AppCompatToolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace ElbeRix.Flow.Client.Android.NG.Execution;

public class ZebraScannerFragment : DialogFragment, IViewFinder
{
    IExternalScannerService?                _externalScannerService;
    IUIThreadRunner?                        _threadRunner;
    /// <summary>
    /// Assigned in OnCreateView; every view property reads through it, so none of them can be used
    /// before then.
    /// </summary>
    ViewDisposalBag                         _bag                            = null!;
    IExternalScannerStrings?                _externalScannerStrings;
    IBluetoothPermissionHandler?            _permissionHandler              = null!;
    BluetoothBondBroadcastReceiver?         _bluetoothBondBroadcastReceiver = null!;
    /// <summary>
    /// Holds the scanner reported by OnConnect so that a later bond-state broadcast can be matched
    /// to it by address; it is cleared when bonding is cancelled.
    /// </summary>
    ScannerInfo?                            _connectingDevice;


    public override View OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
    {
        var view = inflater.Inflate(Resource.Layout.fragment_zebra_scanner, null);
        _bag = new ViewDisposalBag(view!);
        // The toolbar is found through the bag created on the previous line, so these two steps
        // must stay in this order.
        Toolbar?.SetTitleTextColor(new Color(ContextCompat.GetColor(Context!, Resource.Color.white_color)));
        Toolbar?.SetBackgroundColor(new Color(ContextCompat.GetColor(Context!, Resource.Color.toolbar_color)));

        return view!;
    }

    public override void OnViewCreated(View view, Bundle? savedInstanceState)
    {
        base.OnViewCreated(view, savedInstanceState);
        ViewInjector.Instance.Inject(this);
    }

    async ValueTask PairWithZebraScanner()
    {
        // Without a scanner service or a permission handler, pairing cannot start, so the dialog
        // closes at once.
        if (_externalScannerService is null || _permissionHandler is null)
        {
            _threadRunner?.Run(Dismiss);
            return;
        }

        var permSuccess = await _permissionHandler.RequestBluetoothPermission();
        // Work after each await is posted through _threadRunner instead of touching the views
        // directly.
        _threadRunner?.Run(() =>
        {
            // The progress bar shown here is hidden again by UpdateVisibilityStates at the end of
            // a successful run.
            ProgressBar!.Visibility = ViewStates.Visible;
        });

        if (!permSuccess)
        {
            _threadRunner?.Run(() =>
            {
                Toast.MakeText(Context!, _externalScannerStrings?.NoBlePermissions, ToastLength.Long)?.Show();
                Dismiss();
            });
            return;
        }


        // If Bluetooth cannot be enabled, the user sees a toast and the dialog closes.
        var res = await new AndroidBluetoothEnablednessService(this).Enable();
        if (!res)
        {
            _threadRunner?.Run(() =>
            {
                Toast.MakeText(Context!, _externalScannerStrings?.BleUnavailable, ToastLength.Long)?.Show();
                Dismiss();
            });
            return;
        }

        _externalScannerService.Initialize();

        // The handlers are added only after the permission and enable checks pass, and OnDestroy
        // removes them again.
        _externalScannerService.OnConnect += OnConnect;
        _externalScannerService.OnConnected += OnConnected;
        _externalScannerService.OnDisconnected += OnDisconnected;

        _threadRunner?.Run(() =>
        {
            // SetOperationStuff loads the barcode and sets visibility first; the final
            // UpdateVisibilityStates also hides the progress bar.
            SetOperationStuff();
            UpdateConnectedText();
            UpdateVisibilityStates();
        });
    }

    ImageView? PairBarcodeImageView => this.ImageView(Resource.Id.pair_image);

    TextView? SerialNoTextView => this.TextView(Resource.Id.serial_no_text_view);

    TextView? ConnectionStatusTextView => this.TextView(Resource.Id.connection_status_text_view);

    MaterialButton? DisconnectButton => this.MaterialButton(Resource.Id.disconnect_button);
    MaterialButton? OkButton => this.MaterialButton(Resource.Id.ok_button);

    AppCompatToolbar? Toolbar => ViewFinderExtensions.Toolbar(this, Resource.Id.zebra_scanner_toolbar);

    ProgressBar? ProgressBar => ViewFinderExtensions.ProgressBar(this, Resource.Id.progress);

    void UpdateConnectedText()
    {
        // With a current scanner, the text shows its name and serial number; without one, it shows
        // the pairing prompt and an empty serial number.
        if (_externalScannerService?.GetCurrentScanner().TryGetValue(out var dev) == true)
        {
            ConnectionStatusTextView!.Text = _externalScannerStrings?.ConnectedTo(dev.Name);
            // Replaces the status text's layout params with wrap-content ones, keeping the start,
            // top and end margins but setting the bottom margin to fragment_default_inner_padding.
            // GetDimension returns pixels as a float, which the cast truncates.
            if (ConnectionStatusTextView.LayoutParameters is LinearLayout.LayoutParams statusParams)
            {
                var paramsView = new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.WrapContent,
                    ViewGroup.LayoutParams.WrapContent
                );

                var bottomMargin = (int) Resources!.GetDimension(Resource.Dimension.fragment_default_inner_padding);
                
                paramsView.SetMargins(statusParams.MarginStart, statusParams.TopMargin, statusParams.MarginEnd, bottomMargin);
                ConnectionStatusTextView.LayoutParameters = paramsView;
                
            }

            SerialNoTextView!.Text = _externalScannerStrings?.SerialNo(dev.SerialNo);
        }
        else
        {
            ConnectionStatusTextView!.Text = _externalScannerStrings?.ScanPairingBarcode;
            SerialNoTextView!.Text = string.Empty;
        }
    }

    void OnConnect(object? sender, ExternalScannerEventArgs e)
    {
        _threadRunner?.Run(() =>
        {
            // Shows a yellow connecting message and records the scanner being connected, for use
            // by OnBondStateChanged.
            ConnectionStatusTextView!.Text = _externalScannerStrings?.ConnectingToScanner;
            ConnectionStatusTextView!.SetTextColor(new Color(ContextCompat.GetColor(Context!, Resource.Color.yellow_color)));
            _connectingDevice              = e.ScannerInfo;
        });
    }

    void OnConnected(object? sender, EventArgs e)
    {
        Dismiss();
    }

    void OnDisconnected(object? sender, EventArgs e)
    {
        Dismiss();
    }

    void ReloadBarcode()
    {
        // The barcode is only loaded while no scanner is connected; its bytes are decoded into a
        // bitmap for the image view.
        if (_externalScannerService is null || _externalScannerService.GetCurrentScanner().IsSome()) return;
        var  barcodeBytes = _externalScannerService.GetPairingBarcode();
        var  barcodeImage = BitmapFactory.DecodeByteArray(barcodeBytes, 0, barcodeBytes.Length);
        PairBarcodeImageView!.SetImageBitmap(barcodeImage);
    }

    void SetOperationStuff()
    {
        _externalScannerService?.Initialize();
        ReloadBarcode();
        UpdateVisibilityStates();
    }

    void UpdateVisibilityStates()
    {
        // When connected, OK and Disconnect appear and the barcode is hidden. A blank serial
        // number becomes Invisible, which keeps its space, unlike the Gone used when not
        // connected.
        if (_externalScannerService is not null && _externalScannerService.GetCurrentScanner().TryGetValue(out var device))
        {
            OkButton!.Visibility                  = ViewStates.Visible;
            DisconnectButton!.Visibility          = ViewStates.Visible;
            PairBarcodeImageView!.Visibility      = ViewStates.Gone;
            SerialNoTextView!.Visibility = string.IsNullOrWhiteSpace(device.SerialNo) ? ViewStates.Invisible : ViewStates.Visible;
        }
        else
        {
            OkButton!.Visibility              = ViewStates.Gone;
            DisconnectButton!.Visibility      = ViewStates.Gone;
            PairBarcodeImageView!.Visibility  = ViewStates.Visible;
            SerialNoTextView!.Visibility      = ViewStates.Gone;
        }

        if (ProgressBar!.Visibility == ViewStates.Visible)
            ProgressBar.Visibility = ViewStates.Gone;
    }

    public void Inject(IExternalScannerService externalScannerService, IUIThreadRunner threadRunner, IBluetoothPermissionHandler permissionHandler, IExternalScannerStrings externalScannerStrings)
    {
        _permissionHandler              = permissionHandler;
        _threadRunner                   = threadRunner;
        _externalScannerService         = externalScannerService;
        _externalScannerStrings         = externalScannerStrings;
        // Button labels are set through the bag, so Inject needs OnCreateView to have run.
        OkButton!.Text                  = _externalScannerStrings?.Ok;
        DisconnectButton!.Text          = _externalScannerStrings?.BleDisconnect;
        ConnectionStatusTextView!.Text  = _externalScannerStrings?.ScanPairingBarcode;

        _bluetoothBondBroadcastReceiver                 = new BluetoothBondBroadcastReceiver();
        // Listens for bond-state changes so that a cancelled pairing can reset the prompt;
        // OnDestroy unregisters the receiver.
        ContextCompat.RegisterReceiver(Context!, _bluetoothBondBroadcastReceiver, new IntentFilter(BluetoothDevice.ActionBondStateChanged)!, 2);
        _bluetoothBondBroadcastReceiver.SetOnBondStateChangedCallback(OnBondStateChanged);

        if (Toolbar is not null) 
            Toolbar.Title               = _externalScannerStrings?.BluetoothScanner;
        
        OkButton.SetOnClickListener(new ActionClickListener(Dismiss));
        // Puts the UI into a red disconnecting state and disables both buttons before asking the
        // service to disconnect. The dialog then closes when OnDisconnected fires.
        DisconnectButton.SetOnClickListener(new ActionClickListener(() =>
        {
            _threadRunner?.Run(() =>
            {
                var newColor = new Color(ContextCompat.GetColor(Context!, Resource.Color.red_color));
                ConnectionStatusTextView!.Text = _externalScannerStrings?.DisconnectingFromScanner;
                ConnectionStatusTextView.SetTextColor(newColor);
                SerialNoTextView!.SetTextColor(newColor);
                DisconnectButton!.Enabled = false;
                OkButton!.Enabled         = false;
            });
            _externalScannerService!.DisconnectScanner();
        }));

        // Started without awaiting, so Inject returns while the permission and enable steps are
        // still pending.
        PairWithZebraScanner();
    }

    void OnBondStateChanged(BluetoothBondStateChangedEventArgs e)
    {
        // Both addresses must be non-blank before they can be compared.
        if (string.IsNullOrWhiteSpace(_connectingDevice?.Address) || string.IsNullOrWhiteSpace(e.Device?.Address))
            return;

        // Only a Bonding to None change for the scanner recorded by OnConnect counts as
        // cancellation; for example, Bonding to Bonded is ignored.
        if (e.Device.Address == _connectingDevice.Address && e is {OldState: Bond.Bonding, NewState: Bond.None})
        {
            OnConnectionCancelled();
        }
    }

    void OnConnectionCancelled()
    {
        _threadRunner?.Run(() =>
        {
            ConnectionStatusTextView!.Text = _externalScannerStrings?.ScanPairingBarcode;
            ConnectionStatusTextView.SetTextColor(new Color(ContextCompat.GetColor(Context!, Resource.Color.white_color)));
        });
        // Cleared on the calling thread, outside the posted UI work.
        _connectingDevice = null;
    }

    void TryUnregisterReceiver(BroadcastReceiver receiver)
    {
        try
        {
            // Android throws IllegalArgumentException when the receiver is not registered; it is
            // swallowed so that OnDestroy can continue.
            Context?.UnregisterReceiver(receiver);
        }
        catch (Java.Lang.IllegalArgumentException)
        {
        }
    }

    /// <summary>
    /// The explicit interface member and the public GetView below both read from the same bag.
    /// </summary>
    TView IViewFinder.GetView<TView>(int id)
    {
        return _bag.GetView<TView>(id);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // ?. covers the case where OnCreateView never ran and the bag is still null.
        _bag?.Dispose();
        TryUnregisterReceiver(_bluetoothBondBroadcastReceiver!);
        // The event handlers exist only if a service was injected, so there is nothing to remove
        // otherwise.
        if (_externalScannerService is null) return;
        _externalScannerService.OnConnect -= OnConnect;
        _externalScannerService.OnConnected -= OnConnected;
        _externalScannerService.OnDisconnected -= OnDisconnected;
    }

    public TView? GetView<TView>(int id) where TView : View { return _bag.GetView<TView>(id); }
}
