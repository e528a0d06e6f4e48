/*
 * Shows a dialog with one row per external credential, giving its domain, its user name and a
 * password box, and returns a task that completes when the user answers. OK copies each typed
 * password into the matching credential and completes with all of them. Cancel, or a cancel such
 * as the back key, completes with an empty sequence. The dialog is built on the current top
 * activity from Mvx, so an activity must be on screen when this is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using ElbeRix.Flow.Communication.DC.Authentication;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;

namespace ElbeRix.Flow.Client.Android.Services
{
	public class AndroidExternalCredentialsService : IExternalCredentialsService
	{
		public Task<IEnumerable<SharedExternalCredential>> EnterExternalCredentials(IEnumerable<SharedExternalCredential> credentials)
		{
			// Turns the button callbacks into the task the caller awaits; the method returns
			// before the user has answered.
			var tcs = new TaskCompletionSource<IEnumerable<SharedExternalCredential>>();

			var topActivityResolver = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
			var context = topActivityResolver.Activity;
			var layout = context.LayoutInflater.Inflate(Resource.Layout.externalcredentials_layout, null);
			var container = layout.FindViewById<LinearLayout>(Resource.Id.externalcredentialsContainer);
			
			// Links each credential to its password box so that OK can copy the text back; Add
			// throws if the input has the same credential twice.
			var credentialsContainers = new Dictionary<SharedExternalCredential, EditText>();
			// Enumerated once, so OK returns the same instances whose passwords were just set.
			var loadedCredentials = credentials.ToList();
			foreach (var credential in loadedCredentials)
			{
				var credentialView = context.LayoutInflater.Inflate(Resource.Layout.externalcredential_layout, null);
				var domainText = credentialView.FindViewById<TextView>(Resource.Id.externalcredentialDomain);
                domainText.Text = $"{credential.Domain}({credential.UserName})";
				var passwordText = credentialView.FindViewById<EditText>(Resource.Id.externalcredentialPassword);
				passwordText.Tag = credential.Domain;

				container.AddView(credentialView);
			    credentialsContainers.Add(credential, passwordText);
			}

			var builder = new AlertDialog.Builder(context);
			builder.SetView(layout);
			builder.SetPositiveButton("OK", (sender, args) =>
			{
			    foreach (var credential in credentialsContainers)
			    {
			        // Sets the passwords on the caller's own objects, not on copies.
			        credential.Key.Password = credential.Value.Text;
			    }
			    tcs.SetResult(loadedCredentials);
			});
			builder.SetNegativeButton("Cancel", (sender, args) =>
			{
			    // Cancel gives an empty sequence, not null, so callers can tell a cancel from an
			    // answer by the count.
			    tcs.SetResult(Enumerable.Empty<SharedExternalCredential>());
			});
			builder.SetOnCancelListener(new DialogCancelListener(() =>
			{
			    tcs.SetResult(Enumerable.Empty<SharedExternalCredential>());
			}));
			builder.SetCancelable(true);

			builder.Show();
			
			container.Dispose();

			return tcs.Task;
		}
	}
}
