/*
 * Shows Bluetooth LE devices in a dialog list and passes user actions to a picker presenter.
 * OnCreateView builds the toolbar, list and progress overlay. Once the view exists, ViewInjector
 * hands in the presenter, which is enrolled and asked to initialize. The presenter then drives the
 * view through Initialize, the add, update and clear calls, the busy and scanning flags, and
 * Close, while tapping a row or the rescan action starts the matching presenter command. The busy
 * flag blocks user dismissal until Close forces it, and OnDestroy undoes the enrolment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Home;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.BLE.Picker;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Framework.Util;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    public class BleDevicePickerFragment : AndroidX.Fragment.App.DialogFragment, IBleDevicePickerView
    {
        public static BleDevicePickerFragment NewInstance() => new BleDevicePickerFragment();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var rootView = inflater.Inflate(Resource.Layout.Fragment_BLE_Device_Picker, null);

            // The adapter calls ConnectDevice when a row is chosen, so picking a device starts the
            // presenter's select command.
            _adapter = new BleDevicePickerAdapter(ConnectDevice);
            // The using blocks dispose only the C# wrappers for the toolbar and list; the views
            // themselves stay in the inflated layout.
            using (var toolbar = rootView?.FindViewById<Toolbar>(Resource.Id.devicePickerToolbar))
            {
                toolbar?.InflateMenu(Resource.Menu.BLEDevicePickerMenuItems);
                toolbar?.SetBackgroundColor(SharedValues.ActionBarColor);
                toolbar?.SetTitleTextColor((int)Color.Black);
                using (var recyclerView = rootView?.FindViewById<RecyclerView>(Resource.Id.devicesReyclerView))
                {
                    recyclerView?.SetAdapter(_adapter.ToRealAdapter());
                    recyclerView?.SetLayoutManager(new LinearLayoutManager(rootView.Context));
                    recyclerView?.AddItemDecoration(new DividerItemDecoration(rootView.Context, DividerItemDecoration.Vertical));

                    // The overlay sits over the frame wrapper and stays hidden or shown according
                    // to later SetBusy calls.
                    _progress = new DialogFragmentProgressOverlay(Dialog.LayoutInflater,
                        rootView?.FindViewById<ViewGroup>(Resource.Id.devicePickerFrameWrapper));

                    return rootView;
                }
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Injection runs here rather than in OnCreateView because the view methods below look
            // up children through View, which is set only after OnCreateView has returned.
            ViewInjector.Instance.Inject(this);
        }

        private void ConnectDevice(BleDevice device) => _presenter.OnSelectDevice.Start(device);
        private void OnClickScan() => _presenter.OnScan.Start();

        /// <summary>
        /// Wires up the rescan action: its icon is tinted black, and a click anywhere on the action
        /// view starts a scan.
        /// </summary>
        private void SetupOptionsMenu(Toolbar toolbar)
        {
            using (var rescanItem = toolbar.Menu.FindItem(Resource.Id.rescanItem))
            using (var view = (ViewGroup) rescanItem?.ActionView)
            using (var imageView = view?.FindViewById<ImageView>(Resource.Id.refresh_item_view))
            {
                imageView?.SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);
                view?.SetOnClickListener(new ActionClickListener(OnClickScan));
            }
        }

        /// <summary>
        /// SetIsScanning passes the inverse of its flag here, so the rescan item is hidden while a
        /// scan runs and shown otherwise.
        /// </summary>
        private void SetScanVisibility(bool visible)
        {
            using (var toolbar = View.FindViewById<Toolbar>(Resource.Id.devicePickerToolbar))
            using(var item = toolbar?.Menu.FindItem(Resource.Id.rescanItem))
                item?.SetVisible(visible);
        }

        public override void OnStart()
        {
            base.OnStart();
            if (Dialog != null)
            {
                // Stretches the dialog to the full width, with its height following the content.
                Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                Dialog.Window.Attributes.Height = 200;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            // Retaining the instance keeps this fragment object, and with it the adapter and
            // presenter fields, across configuration changes; it is set before base.OnCreate runs.
            RetainInstance = true;
            HasOptionsMenu = true;
            base.OnCreate(savedInstanceState);
        }

        public override void OnDestroy()
        {
            // Ends the presenter enrolment that Inject stored.
            _unenroller.Do(u => u.Unenrol());
            base.OnDestroy();
        }

        public void Inject(IBleDevicePickerPresenter presenter)
        {
            // Enrolment comes first, and the presenter is stored before OnInitialize starts, so
            // any code that reaches _presenter afterwards, such as the empty-list scan in
            // Initialize, finds it set.
            _unenroller.Put(presenter.Enrol(this));
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        /// <summary>
        /// Applies the presenter's full starting state. Devices go through UpdateDevice one at a
        /// time, so the list and empty-text visibility match the result; if there are no devices, a
        /// scan starts at once.
        /// </summary>
        public void Initialize(string noDevicesAvailable, string selectDeviceTitle,
            IReadOnlyList<BleDevice> devices, bool busy, bool scanning)
        {
            using (var toolbar = View.FindViewById<Toolbar>(Resource.Id.devicePickerToolbar))
            {
                toolbar.Title = selectDeviceTitle;
                using (var emptyText = View?.FindViewById<TextView>(Resource.Id.devicesEmptyText))
                {
                    emptyText.Text = noDevicesAvailable;
                    SetupOptionsMenu(toolbar);
                    SetIsScanning(scanning);
                    SetBusy(busy);
                    devices.ForEach(UpdateDevice);

                    if (!devices.Any()) _presenter.OnScan.Start();
                }
            }
        }

        public void ClearDevices() => UpdateVisibilityStates(() => _adapter.Clear());
        public void AddDevice(BleDevice device) => UpdateVisibilityStates(() => _adapter.Add(device));
        public void UpdateDevice(BleDevice device) => UpdateVisibilityStates(() => _adapter.Update(device));

        /// <summary>
        /// Runs the list change first, then sets visibility from the adapter's item count. For
        /// example, after ClearDevices the count is 0, so the list is hidden and the empty text is
        /// shown; after one AddDevice the count is 1 and the reverse applies.
        /// </summary>
        private void UpdateVisibilityStates(Action action)
        {
            action?.Invoke();
            if (_adapter.ItemCount == 0)
            {
                using (var recyclerView = View?.FindViewById<RecyclerView>(Resource.Id.devicesReyclerView))
                {
                    recyclerView.Visibility = ViewStates.Gone;
                    using (var emptyText = View?.FindViewById<TextView>(Resource.Id.devicesEmptyText))
                    {
                        emptyText.Visibility = ViewStates.Visible;
                    }
                }
            }
            else
            {
                using (var recyclerView = View?.FindViewById<RecyclerView>(Resource.Id.devicesReyclerView))
                {
                    recyclerView.Visibility = ViewStates.Visible;
                    using (var emptyText = View?.FindViewById<TextView>(Resource.Id.devicesEmptyText))
                    {
                        emptyText.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        public void SetBusy(bool busy)
        {
            _busy = busy;
            // While busy, the dialog cannot be cancelled by a back press or an outside touch, and
            // the progress overlay covers the list.
            Cancelable = !busy;
            if (busy)
                _progress?.Show();
            else
                _progress?.Hide();
        }

        public override void Dismiss()
        {
            // While busy, a plain Dismiss does nothing; only Close, which sets _forceClose, can
            // dismiss a busy dialog. The presenter is told of the close before the base dismissal
            // runs.
            if (_busy && !_forceClose) return;
            _presenter?.OnClosed.Start();
            base.Dismiss();
        }

        public override void OnCancel(IDialogInterface dialog)
        {
            // Cancelling by a back press or an outside touch also reports the close to the
            // presenter.
            _presenter?.OnClosed.Start();
            base.OnCancel(dialog);
        }

        public void Close()
        {
            _forceClose = true;
            Dismiss();
        }

        public void SetIsScanning(bool scanning)
        {
            using (var scanningView = View?.FindViewById<ProgressBar>(Resource.Id.scanningProgress))
            {
                SetScanVisibility(!scanning);
                // Invisible rather than Gone keeps the spinner's space in the layout while it is
                // hidden.
                scanningView.Visibility = scanning ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Holds the handle returned by the presenter's Enrol, so that OnDestroy can undo the
        /// enrolment.
        /// </summary>
        private readonly SingleUse<Unenroller> _unenroller = new SingleUse<Unenroller>();
        private IBleDevicePickerPresenter _presenter;
        private BleDevicePickerAdapter _adapter;
        private DialogFragmentProgressOverlay _progress;
        /// <summary>
        /// _busy mirrors the last SetBusy value; _forceClose is set only by Close and lets Dismiss
        /// go through while busy.
        /// </summary>
        private bool _busy;
        private bool _forceClose;
    }
}
