/*
 * Shows a non-cancelable dialog that collects a username and password and hands them to an
 * injected IRequestCredentialReceiver as BasicAuthenticationCredentials. OnCreateView hooks both
 * text fields to a handler that recomputes whether the authenticate button is enabled.
 * Authenticate submits and then dismisses, while cancel only dismisses. The receiver arrives
 * through Inject, and the injector is run from OnViewCreated, so it is set only once the view
 * exists.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Network
{
	public class BasicAuthenticationDialogFragment : DialogFragment
	{
		private IRequestCredentialReceiver _requestCredentialReceiver;

		public static BasicAuthenticationDialogFragment NewInstance()
		{
			return new BasicAuthenticationDialogFragment();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.LayoutBasicAuthenticationDialogFragment, null);
			using var username = view?.FindViewById<TextView>(Resource.Id.username);
			username.TextChanged += UsernameTextChanged;

			using var password = view?.FindViewById<TextView>(Resource.Id.password);
			password.TextChanged += PasswordTextChanged;

			using var authenticate = view?.FindViewById<MaterialButton>(Resource.Id.authenticate);
			authenticate.SetOnClickListener(new ActionClickListener(Authenticate));
			
			using var cancel = view?.FindViewById<MaterialButton>(Resource.Id.cancel);
			cancel.SetOnClickListener(new ActionClickListener(Dismiss));
			
			return view;
		}

		private void PasswordTextChanged(object sender, TextChangedEventArgs e)
		{
			UpdateAuthButtonEnabledness();
		}

		private void UsernameTextChanged(object sender, TextChangedEventArgs e)
		{
			UpdateAuthButtonEnabledness();
		}

		private void UpdateAuthButtonEnabledness()
		{
			using var username = View?.FindViewById<TextView>(Resource.Id.username);
			using var password = View?.FindViewById<TextView>(Resource.Id.password);
			using var authenticate = View?.FindViewById<MaterialButton>(Resource.Id.authenticate);
			// The button is enabled only when both fields hold text, so a username with an empty
			// password leaves it disabled. This runs on edits only, so the layout decides the
			// state before the first keystroke.
			authenticate.Enabled = username.Text.Length > 0 && password.Text.Length > 0;
		}

		private void Authenticate()
		{
			using var username = View.FindViewById<TextView>(Resource.Id.username);
			using var password = View.FindViewById<TextView>(Resource.Id.password);
			// The null-conditional call means the dialog still closes when no receiver was
			// injected, and the credentials then go nowhere.
			_requestCredentialReceiver?.ReceiveCredential(
				new BasicAuthenticationCredentials(
					username.Text,
					password.Text
					)
			);
			Dismiss();
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			ViewInjector.Instance.Inject(this);
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			// This is set before base.OnCreate. Because Cancelable is false, back presses and
			// outside taps do not dismiss the dialog, so only the two buttons close it.
			RetainInstance = true;
			Cancelable = false;
			base.OnCreate(savedInstanceState);
		}

		public void Inject(
			IRequestCredentialReceiver requestCredentialReceiver
		)
		{
			_requestCredentialReceiver = requestCredentialReceiver;
		}
	}
}
