/*
 * Drives a Bluetooth status bar inside a view group that the caller supplies; the class owns no
 * view of its own. Inject sets the presenter and starts it, and the presenter then pushes status
 * updates. Each update sets the device text, picks and tints the status icon, and enables or
 * disables the click area. UpdateVisibility shows the whole group or collapses it.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.BLE.Status;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    public class BleStatusBarVirtualView : IBleStatusBarView
    {
        private readonly ViewGroup _viewGroup;
        private IBleStatusBarPresenter _presenter;

        public BleStatusBarVirtualView(ViewGroup viewGroup)
        {
            _viewGroup = viewGroup;
        }

        public void Inject(IBleStatusBarPresenter presenter)
        {
            _presenter = presenter;
            _presenter.OnInitialize.Start();
        }

        /// <summary>
        /// Child views are looked up by id on every update; the click area is enabled for every
        /// status except Idle.
        /// </summary>
        public void Update(BluetoothUpdateData status)
        {
            using (var statusTextView = _viewGroup.FindViewById<TextView>(Resource.Id.bleDeviceName))
            {
                statusTextView.Text = status.StatusText;
                UpdateStatusIcon(status.Status);
                using (var statusIcon = _viewGroup.FindViewById<ViewGroup>(Resource.Id.bleDeviceClickArea))
                    if(statusIcon != null) statusIcon.Enabled = status.Status != BluetoothStatus.Idle;
            }
        }

        private void UpdateStatusIcon(BluetoothStatus status)
        {
            using (var statusIcon = _viewGroup.FindViewById<ImageView>(Resource.Id.bleDeviceStatusIcon))
            {
                // Both timeout states get the error icon; every other status, including any not
                // listed, keeps the Bluetooth icon.
                statusIcon.SetImageResource(status switch
                {
                    BluetoothStatus.Connecting => Resource.Drawable.vector_bluetooth,
                    BluetoothStatus.Idle => Resource.Drawable.vector_bluetooth,
                    BluetoothStatus.Linked => Resource.Drawable.vector_bluetooth,
                    BluetoothStatus.PairingTimeOut => Resource.Drawable.mtrl_ic_error,
                    BluetoothStatus.TimedOut => Resource.Drawable.mtrl_ic_error,
                    BluetoothStatus.ServicesDiscovered => Resource.Drawable.vector_bluetooth,

                    _ => Resource.Drawable.vector_bluetooth,
                });

                // SrcIn paints the icon's visible pixels in a single colour. Linked gets a fixed
                // blue, Idle gets light blue, both timeouts get the red highlight resource, and
                // every other status is grey.
                statusIcon.SetColorFilter(status switch
                {
                    BluetoothStatus.Connecting => Color.Gray,
                    BluetoothStatus.Idle => Color.LightBlue,
                    BluetoothStatus.Linked=> Color.ParseColor("#287AA9"),
                    BluetoothStatus.PairingTimeOut => ContextCompat.GetColor(statusIcon.Context, Resource.Color.RedHighlight).ToAndroidColor(),
                    BluetoothStatus.TimedOut => ContextCompat.GetColor(statusIcon.Context, Resource.Color.RedHighlight).ToAndroidColor(),
                    BluetoothStatus.ServicesDiscovered => Color.Gray,

                    _ => Color.Gray
                }, PorterDuff.Mode.SrcIn);
            }
        }

        /// <summary>
        /// Gone removes the bar from the layout completely instead of leaving an empty gap.
        /// </summary>
        public void UpdateVisibility(bool visible) => _viewGroup.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
    }
}
