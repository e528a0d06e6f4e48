/*
 * Shows Bluetooth connection state in a strip inside an existing view group, driven by a
 * status-bar presenter. Inject stores the presenter and starts its initialize action. Initialize
 * wires the tap that asks to change device and shows the first status, and Update later refreshes
 * the text and icon and turns the tap on or off.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Execution.BLE.Status;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;


namespace ElbeRix.Flow.Client.Android.NG.Execution {
	public class BleStatusBarVirtualView : IBleStatusBarView {

		private readonly ViewGroup _viewGroup;
		private IBleStatusBarPresenter? _presenter;

		public BleStatusBarVirtualView(ViewGroup viewGroup) {
			_viewGroup = viewGroup;
		}

		public void Inject(IBleStatusBarPresenter presenter) {
			this._presenter = presenter;
			_presenter.OnInitialize.Start();
		}

		public void Initialize(BluetoothUpdateData status) {
			using var labelGroup = this._viewGroup?.FindViewById<ViewGroup>(Resource.Id.bluetooth_label_view_group);
			// The tap listener is attached only here; Update only toggles whether the group is
			// enabled.
			labelGroup?.SetOnClickListener(new ActionClickListener( () => {
				_presenter?.OnChangeDevice.Start();
			}));
			using var label = this._viewGroup?.FindViewById<TextView>(Resource.Id.virtual_bluetooth_status_label);
			if (label != null) {
				label.Text = status.StatusText;
			}
			UpdateStatusIcon(status.Status);
			
		}

		public void Update(BluetoothUpdateData status) {
			using var label = this._viewGroup?.FindViewById<TextView>(Resource.Id.virtual_bluetooth_status_label);
			if (label != null) {
				label.Text = status.StatusText;
			}
			UpdateStatusIcon(status.Status);
			using var labelGroup = this._viewGroup?.FindViewById<ViewGroup>(Resource.Id.bluetooth_label_view_group);
			if (labelGroup != null) {
				// Tapping is disabled only while Connected, so in any other state the user can
				// open device selection.
				labelGroup.Enabled = status.Status != BluetoothStatus.Connected;
			}
		}


		private void UpdateStatusIcon(BluetoothStatus status) {
			using var icon = _viewGroup?.FindViewById<ImageView>(Resource.Id.virtual_bluetooth_status_icon);
			// LostConnection and Unavailable get the disabled Bluetooth icon; every other status
			// gets the normal one.
			icon?.SetImageResource(status switch {
				BluetoothStatus.Idle => Resource.Drawable.round_bluetooth_24,
				BluetoothStatus.Connected => Resource.Drawable.round_bluetooth_24,
				BluetoothStatus.LostConnection => Resource.Drawable.round_bluetooth_disabled_24,
				BluetoothStatus.Unavailable => Resource.Drawable.round_bluetooth_disabled_24,
				BluetoothStatus.Connecting => Resource.Drawable.round_bluetooth_24,
				_ => Resource.Drawable.round_bluetooth_24
			});
			// SrcIn replaces the icon's own colour with the tint. Connected gets a fixed colour,
			// LostConnection and Unavailable use the dark card background colour, and all other
			// statuses are gray.
			icon?.SetColorFilter(status switch {
				BluetoothStatus.Idle => Color.Gray,
				BluetoothStatus.Connected => Color.ParseColor("#287AA9"),
				BluetoothStatus.LostConnection => ContextCompat.GetColor(icon.Context, Resource.Color.cardview_dark_background).ToAndroidColor(),
				BluetoothStatus.Unavailable => ContextCompat.GetColor(icon.Context, Resource.Color.cardview_dark_background).ToAndroidColor(),
				BluetoothStatus.Connecting => Color.Gray,
				_ => Color.Gray
			}, PorterDuff.Mode.SrcIn);

		}

		public void UpdateVisibility(bool visible) {
			if(_viewGroup != null) {
				// Gone also frees the strip's layout space, unlike Invisible.
				_viewGroup.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
			}
		}
	}
}
