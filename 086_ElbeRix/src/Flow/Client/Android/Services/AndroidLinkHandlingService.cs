/*
 * Opens links and external apps through Android intents started from the current top activity, and
 * copies text to the clipboard. HandleLink dispatches by link type to the phone, email, web or
 * address handler. Web and address values become URIs that go through HandleUriLink. Every launch
 * first checks that some activity can handle the intent, and otherwise nothing happens.
 * LaunchExternalUri picks the Android entry from a list and builds its intent either from a JSON
 * description or from a plain URI, reporting failures as toasts.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Newtonsoft.Json;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Models;
using ElbeRix.Flow.Client.MvvmCross;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using Uri = Android.Net.Uri;

namespace ElbeRix.Flow.Client.Android.Services
{
	public class AndroidLinkHandlingService : ILinkHandlingService
	{
		/// <summary>
		/// Link types not matched below are ignored.
		/// </summary>
		public void HandleLink(string uri, Engine.Runtime.UI.LinkType type)
		{
			var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			if (type == Engine.Runtime.UI.LinkType.Address)
				HandleAddressLink(uri, activity);
			else if (type == Engine.Runtime.UI.LinkType.Weblink || type == Engine.Runtime.UI.LinkType.Auto)
				HandleWebLink(uri, activity);
			else if (type == Engine.Runtime.UI.LinkType.Email)
				HandleEmailLink(uri, activity);
			else if (type == Engine.Runtime.UI.LinkType.Phone)
				HandlePhoneLink(uri, activity);
		}

		private void HandlePhoneLink(string uri, Activity activity)
		{
			// The raw value becomes the scheme-specific part of a "tel" URI, which opens the
			// dialer rather than placing a call.
			var intent = new Intent(Intent.ActionDial, Uri.FromParts("tel", uri, null));
			if (IsIntentHandlerAvailable(intent, activity))
				activity.StartActivity(intent);
		}

		private void HandleEmailLink(string uri, Activity activity)
		{
			var split = uri.Split(' ', ';', ','); //Try any of the most common seperators
			var email = new Intent(Intent.ActionSend);
			// The message/rfc822 type limits the candidates to apps that handle email.
			email.SetType("message/rfc822");
			email.PutExtra(Intent.ExtraEmail, split);
			if (IsIntentHandlerAvailable(email, activity))
				activity.StartActivity(email);
		}

		private void HandleWebLink(string uri, Activity activity)
		{
			if (!System.Uri.IsWellFormedUriString(uri, UriKind.Absolute))
				uri = "http://" + uri;
			HandleUriLink(uri, activity);
		}

		private void HandleAddressLink(string uri, Activity activity)
		{
			// Spaces become plus signs in the geo query, so "Main Street 5" becomes
			// "geo:0,0?q=Main+Street+5".
			uri = "geo:0,0?q=" + uri.Replace(' ', '+');
			HandleUriLink(uri, activity);
		}

		private void HandleUriLink(string uri, Activity activity)
		{
			var intent = new Intent(Intent.ActionView, Uri.Parse(uri));
			if (IsIntentHandlerAvailable(intent, activity))
				activity.StartActivity(intent);
		}

		private bool IsIntentHandlerAvailable(Intent intent, Activity activity)
		{
			var packageManager = activity.PackageManager;
			// MatchDefaultOnly counts only activities that accept the default category, which are
			// the ones StartActivity can reach.
			var activities = packageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
			return activities.Count > 0;
		}

		private static Activity GetActivity()
		{
			var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

			return activity;
		}

		/// <summary>
		/// This request code is passed to StartActivityForResult, so the activity can tell the
		/// external app's result apart from others.
		/// </summary>
		public const int ExternalAppRequestResultKey = 45632;

		public void LaunchExternalUri(List<ExternalAppUri> uris)
		{
			try
			{
				// Only the first entry for the Android client is used.
				var uri = uris.FirstOrDefault(u => u.ClientType == ExternalAppUri.Client.Android);
				if (uri == null)
					throw new ArgumentNullException("ExternalAppUri", "Missing configuration for Android URI");
				// JSON parsing is tried first, and a null result falls back to treating the value
				// as a URI.
				var intent = TryCreateIntentFromJsonOrNull(uri.Uri);
				if (intent == null)
					intent = CreateIntentFromUri(uri.Uri);
				var activity = GetActivity();
				if (IsIntentHandlerAvailable(intent, activity))
					activity.StartActivityForResult(intent, ExternalAppRequestResultKey);
			}
			catch (UriFormatException ufe)
			{
				// Exceptions are caught from most specific to most general, and each is shown as
				// an error toast instead of propagating.
				Mvx.Resolve<IDialogService>().ShowToast("error", "Invalid Uri", ufe.Message);
			}
			catch (ArgumentNullException ane)
			{
				// A missing Android entry arrives here with the ParamName "ExternalAppUri".
				Mvx.Resolve<IDialogService>().ShowToast("error", ane.ParamName, ane.Message);
			}
			catch (Exception ex)
			{
				Mvx.Resolve<IDialogService>().ShowToast("error", "Error", ex.Message);
			}
		}

		private Intent TryCreateIntentFromJsonOrNull(string json)
		{
			try
			{
				// Only text wrapped in braces counts as JSON; anything else returns null without a
				// toast.
				if (!json.StartsWith("{") || !json.EndsWith("}"))
					return null;
				// The action and package come from the model, and each typed dictionary is copied
				// into the intent extras with its matching type.
				var jsonModel = JsonConvert.DeserializeObject<AndroidExternalAppIntentModel>(json);
				var intent = new Intent(jsonModel.IntentAction);
                intent.SetPackage(jsonModel.PackageName);
				foreach (var pair in jsonModel.BundleBoolParams)
				{
					intent.PutExtra(pair.Key, pair.Value);
				}
				foreach (var pair in jsonModel.BundleBoolArrayParams)
				{
					intent.PutExtra(pair.Key, pair.Value);
				}
				foreach (var pair in jsonModel.BundleArrayListExtra)
                {
                    intent.PutStringArrayListExtra(pair.Key, pair.Value);
				}
				foreach (var pair in jsonModel.BundleByteArrayParams)
				{
					intent.PutExtra(pair.Key, pair.Value);
				}
				foreach (var pair in jsonModel.BundleFloatArrayParams)
				{
					intent.PutExtra(pair.Key, pair.Value);
				}
				foreach (var pair in jsonModel.BundleFloatParams)
				{
					intent.PutExtra(pair.Key, pair.Value);
				}
				foreach (var pair in jsonModel.BundleIntArrayParams)
				{
					intent.PutExtra(pair.Key, pair.Value);
				}
				foreach (var pair in jsonModel.BundleIntParams)
				{
					intent.PutExtra(pair.Key, pair.Value);
				}
				foreach (var pair in jsonModel.BundleStringArray)
				{
					intent.PutExtra(pair.Key, pair.Value);
				}
				foreach (var pair in jsonModel.BundleStringParams)
				{
					intent.PutExtra(pair.Key, pair.Value);
				}
				return intent;
			}
			catch (Exception ex)
			{
				// Any parse or copy error shows a toast and returns null, so the caller still
				// tries the plain URI.
				Mvx.Resolve<IDialogService>().ShowToast("Parser error", "Invalid Json", ex.Message);
				return null;
			}
		}

		private Intent CreateIntentFromUri(string uri)
		{
			// UriBuilder throws UriFormatException for invalid input, which LaunchExternalUri
			// reports as an "Invalid Uri" toast.
			var builder = new UriBuilder(uri);
			// The query is parsed and written back, so its values come out re-encoded by the
			// collection's ToString.
			NameValueCollection query = HttpUtility.ParseQueryString(builder.Query);
			builder.Query = query.ToString();
			var intent = new Intent(Intent.ActionView, Uri.Parse(builder.ToString()));
			return intent;
		}


		public void SaveJsonToReadablePlace(string json)
		{
			var activity = GetActivity();
			// Replaces the clipboard's current text with the JSON.
			var clipboardManager = (ClipboardManager)activity.GetSystemService(Context.ClipboardService);
			clipboardManager.Text = json;
		}

		private const string SUCCESS_QUERY_KEY = "SucessKey";
		private const string ERROR_QUERY_KEY = "ErrorKey";
		private const string CLIPBOARD_NAME = "ClipBoardKey";
	}
}
