/*
 * Common base for the NG activities. It registers itself as the top activity, owns a view disposal
 * bag and a progress overlay, and keeps a dialog broadcast receiver registered only while in the
 * foreground. It also tells subclasses whether they are starting fresh or being recreated.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Dialog;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.Android.NG {
	public abstract class BaseActivity : AppCompatActivity, IViewFinder {
		private bool _registered = false;
		private DialogBroadcastReceiver _dialogBroadcastReceiver;

		private ViewDisposalBag Bag { get; set; }
		private bool WasRecreated { get; set; }
		public ProgressOverlay ProgressOverlay { get; private set; }

		/// <summary>
		/// These are set up before base.OnCreate so they already exist while the base call restores
		/// state.
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState) {
			Bag = new ViewDisposalBag(this);
			ViewInjector.Instance.TopActivityContainer.Put(this);
			_dialogBroadcastReceiver = new DialogBroadcastReceiver(new DialogViewer(this));
			RegisterReceiver();
			ProgressOverlay = new ProgressOverlay(this);
			base.OnCreate(savedInstanceState);
		}

		protected override void OnResume() {
			base.OnResume();
			ViewInjector.Instance.TopActivityContainer.Put(this);
			RegisterReceiver();
		}

		protected override void OnPause() {
			base.OnPause();
			UnregisterReceiver();
		}

		protected override void OnDestroy() {
			ViewInjector.Instance.TopActivityContainer.Remove(this);
			Bag.Dispose();
			base.OnDestroy();
		}

		protected override void OnSaveInstanceState(Bundle outState) {
			// The flag is only written on a state save, so reading it back marks a recreated
			// activity; a fresh start has no saved bundle and reads false.
			outState.PutBoolean("se.elberix.flow.ng.is_recreating_state", true);
			base.OnSaveInstanceState(outState);
		}

		protected override void OnRestoreInstanceState(Bundle savedInstanceState) {
			WasRecreated = savedInstanceState?.GetBoolean("se.elberix.flow.ng.is_recreating_state") ?? false;
			base.OnRestoreInstanceState(savedInstanceState);
		}

		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) {
			// Results arrive before OnResume, while the receiver is still unregistered from
			// OnPause; returning from another activity also counts as recreation.
			RegisterReceiver();
			WasRecreated = true;
			base.OnActivityResult(requestCode, resultCode, data);
		}

		protected InitializationMode InitializationMode() =>
			WasRecreated ? Presenter.InitializationMode.RecreatingView : Presenter.InitializationMode.EnteringView;

		public TView GetView<TView>(int id) where TView : global::Android.Views.View => Bag.GetView<TView>(id);

		protected bool IsBagAvailable() => Bag != null && !Bag.IsDestroyed();

		private void RegisterReceiver() {
			// The flag keeps register and unregister calls paired, since OnCreate, OnResume and
			// OnActivityResult all register and Android rejects unregistering a receiver that is
			// not registered.
			if (_registered)
				return;
			_registered = true;
			RegisterReceiver(_dialogBroadcastReceiver, new IntentFilter(DialogActionConst.ShowErrorDialog));
		}

		private void UnregisterReceiver() {
			if (!_registered)
				return;
			_registered = false;
			UnregisterReceiver(_dialogBroadcastReceiver);
		}
	}
}
