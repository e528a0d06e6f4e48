/*
 * Dialog fragment that lists nearby BLE devices, lets the user start a scan and pick a device, and
 * forwards those actions to a picker presenter. OnCreateView inflates the layout, wires the
 * adapter and builds the progress overlay. OnViewCreated then asks ViewInjector for a presenter,
 * and Inject enrols with it and starts its initialize action. The presenter then drives
 * Initialize, the device list updates and the busy and scanning states. While busy, the dialog
 * cannot be cancelled and Dismiss is ignored unless Close requested it.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.BLE.Picker;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Linq;

using static ElbeRix.Flow.Client.Android.NG.Shared.Util.ViewFinderExtensions;

using Fragment = AndroidX.Fragment.App.Fragment;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace ElbeRix.Flow.Client.Android.NG.Execution
{
    public class BleDevicePickerFragment : AndroidX.Fragment.App.DialogFragment, IBleDevicePickerView {

        private IBleDevicePickerPresenter? _presenter;
        /// <summary>
        /// Created in OnCreateView; adapter calls made before the view exists would find it null.
        /// </summary>
        private BleDevicePickerAdapter _adapter;
        private DialogFragmentProgressOverlay? _progress;
        private readonly SingleUse<Unenroller> _unenroller = new();
        private bool _busy;
        private bool _forceClose;
        public static BleDevicePickerFragment NewInstance() => new BleDevicePickerFragment();

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState) {
            var view = inflater.Inflate(Resource.Layout.fragment_device_picker, null);

            _adapter = new BleDevicePickerAdapter(this.ConnectDevice);

            // The using disposes only the managed wrapper when the method returns; the native
            // toolbar stays in the layout.
            using var toolbar = view?.FindViewById<Toolbar>(Resource.Id.fragment_device_picker_toolbar);
            toolbar?.InflateMenu(Resource.Menu.menu_device_picker);
            toolbar?.SetBackgroundColor(SharedValues.ActionBarColor);
            toolbar?.SetTitleTextColor((int) Color.Black);

            using var items = view?.FindViewById<RecyclerView>(Resource.Id.fragment_device_picker_items);
            items?.SetAdapter(_adapter.ToRealAdapter());
            items?.SetLayoutManager(new LinearLayoutManager(view!.Context));
            items?.AddItemDecoration(new DividerItemDecoration(view!.Context, DividerItemDecoration.Vertical));

            // Dialog is dereferenced here, so this needs a dialog to exist when the view is
            // created.
            this._progress = new DialogFragmentProgressOverlay(this.Dialog!.LayoutInflater,
                view?.FindViewById<ViewGroup>(Resource.Id.fragment_device_picker_root), 0);

            return view;
        }

        public override void OnViewCreated(View view, Bundle? savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);
            ViewInjector.Instance.Inject(this);
        }


        private void ConnectDevice(BleDevice device) {
            _presenter.OnSelectDevice.Start(device);
        }

        private void OnClickScan() {
            _presenter.OnScan.Start();
        }

        /// <summary>
        /// The scan item uses a custom action view, so taps are handled by a listener on that view
        /// rather than through OnOptionsItemSelected. The icon is tinted black to match the title.
        /// </summary>
        private void SetupOptionsMenu(Toolbar toolbar) {

            using var scanItem = toolbar.Menu!.FindItem(Resource.Id.action_device_picker_scan);
            using var actionView = (ViewGroup?) scanItem?.ActionView;
            using var scanImage = actionView?.FindViewById<ImageView>(Resource.Id.device_picker_scan_image);
            scanImage?.SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);
            actionView?.SetOnClickListener(new ActionClickListener(this.OnClickScan));

        }

        private void SetScanVisibility(bool visible) {
            using var toolbar = View!.FindViewById<Toolbar>(Resource.Id.fragment_device_picker_toolbar);
            using var scanItem = toolbar?.Menu!.FindItem(Resource.Id.action_device_picker_scan);
            scanItem?.SetVisible(visible);
        }

        public override void OnStart() {
            base.OnStart();
            if (Dialog != null) {
                // -1 and -2 are MATCH_PARENT and WRAP_CONTENT, which makes the dialog full width
                // with a content-sized height before the height attribute is set.
                Dialog.Window!.SetLayout(-1, -2);
                Dialog.Window.Attributes!.Height = 200;
            }
        }

        public override void OnCreate(Bundle? savedInstanceState) {
            // Retaining the instance keeps the fragment and its presenter enrolment alive across
            // configuration changes.
            RetainInstance = true;
            HasOptionsMenu = true;
            base.OnCreate(savedInstanceState);
        }

        public override void OnDestroy() {
            this._unenroller.Do(u => u.Unenrol());
            base.OnDestroy();
        }

        public void Inject(IBleDevicePickerPresenter presenter) {
            _unenroller.Put(presenter.Enrol(this));
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        public void Initialize(string noDevicesAvailable, string selectDeviceTitle, IReadOnlyList<BleDevice> devices, bool busy, bool scanning) {
            using var toolbar = View!.FindViewById<Toolbar>(Resource.Id.fragment_device_picker_toolbar)!;

            toolbar.Title = selectDeviceTitle;
            using var noDevices = View?.FindViewById<TextView>(Resource.Id.fragment_device_picker_no_devices);
            noDevices!.Text = noDevicesAvailable;

            this.SetupOptionsMenu(toolbar);
            this.SetIsScanning(scanning);
            this.SetBusy(busy);

            // Devices go through UpdateDevice, so duplicates collapse into one row. An empty list
            // starts a scan automatically.
            devices.ForEach(this.UpdateDevice);

            if (!devices.Any()) {
                this._presenter!.OnScan.Start();
            }

        }

        public void ClearDevices() {
            UpdateVisibilityStates(()=> this._adapter.Clear());
        }

        public void AddDevice(BleDevice device) {
            UpdateVisibilityStates(() => this._adapter.Add(device));
        }

        public void UpdateDevice(BleDevice device) {
            UpdateVisibilityStates(() => this._adapter.Update(device));
        }

        private void UpdateVisibilityStates(System.Action? action) {
            // The change is applied first so the visibility check sees the new count; zero rows
            // show the no-devices text in place of the list.
            action?.Invoke();
            if(this._adapter.ItemCount == 0) {
                using var items = View?.FindViewById<RecyclerView>(Resource.Id.fragment_device_picker_items);
                items!.Visibility = ViewStates.Gone;
                using var noDevices = View?.FindViewById<TextView>(Resource.Id.fragment_device_picker_no_devices);
                noDevices!.Visibility = ViewStates.Visible;
            } else {
                using var items = View?.FindViewById<RecyclerView>(Resource.Id.fragment_device_picker_items);
                items!.Visibility = ViewStates.Visible;
                using var noDevices = View?.FindViewById<TextView>(Resource.Id.fragment_device_picker_no_devices);
                noDevices!.Visibility = ViewStates.Gone;
            }
        }

        public void SetBusy(bool busy) {

            this._busy = busy;
            // Not cancelable means back presses and outside touches cannot close the dialog while
            // it is busy.
            this.Cancelable = !busy;

            if (busy) {
                _progress?.Show();
            } else {
                _progress?.Hide();
            }
        }

        public override void Dismiss() {
            // A dismiss request during busy work is dropped, unless Close set the force flag.
            // Every dismiss that goes through notifies OnClosed first.
            if (this._busy && !this._forceClose) {
                return;
            }

            _presenter?.OnClosed.Start();
            base.Dismiss();
		}


        public override void OnCancel(IDialogInterface dialog) {
            // Cancelling also reports OnClosed, so the presenter learns of the close whether the
            // dialog was dismissed or cancelled.
            _presenter?.OnClosed.Start();
            base.OnCancel(dialog);
        }

        public void Close() {
            this._forceClose = true;
            this.Dismiss();
        }

        public void SetIsScanning(bool scanning) {
            using var progress = View?.FindViewById<ProgressBar>(Resource.Id.fragment_device_picker_progress);
            SetScanVisibility(!scanning);
            // Scanning hides the scan action and shows the spinner; Invisible keeps the spinner's
            // space in the layout.
            progress!.Visibility = scanning ? ViewStates.Visible : ViewStates.Invisible;
        }
    }
}
