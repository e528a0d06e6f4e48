/*
 * Opens links through Android intents chosen by link type: dialer for phones, send intent for
 * e-mail, view intent for web, document and address links. An intent starts only if some activity
 * can handle it; otherwise the link, like any unlisted type, is dropped without notice.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Link;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
	public class LinkHandlingService : ILinkHandlingService
	{
		readonly Context _context;

		public LinkHandlingService(Context context)
		{
			_context = context;
		}

		public void HandleLink(string uri, LinkType type)
		{
			if (type == LinkType.Address)
			{
				HandleAddressLink(uri);
			}
			else if (type == LinkType.Web || type == LinkType.Document)
			{
				HandleWebLink(uri);
			}
			else if (type == LinkType.Email)
			{
				HandleEmailLink(uri);
			}
			else if (type == LinkType.Phone)
			{
				HandlePhoneLink(uri);
			}
		}

		void HandlePhoneLink(string uri)
		{
			var phone = new Intent(Intent.ActionDial, global::Android.Net.Uri.FromParts("tel", uri, null));
			if (IsIntentHandlerAvailable(phone)) StartActivity(phone);
		}

		void HandleEmailLink(string uri)
		{
			// Splitting keeps empty entries, so "x, y" yields "x", "", "y" as recipients.
			var uris = uri.Split(' ', ';', ',');
			var email = new Intent(Intent.ActionSend);
			email.SetType("message/rfc822");
			email.PutExtra(Intent.ExtraEmail, uris);
			if (IsIntentHandlerAvailable(email)) StartActivity(email);
		}

		void HandleWebLink(string uri)
		{
			if (!Uri.IsWellFormedUriString(uri, UriKind.Absolute)
				&& !uri.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase)
				&& !uri.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
				uri = $"http://{uri}";

			HandleUriLink(uri);
		}

		void HandleAddressLink(string uri)
		{
			// A geo URI centered at 0,0 with the address as search text, e.g. "A B" becomes
			// "geo:0,0?q=A+B".
			uri = $"geo:0,0?q={uri.Replace(' ', '+')}";
			HandleUriLink(uri);
		}

		void HandleUriLink(string uri)
		{
			var viewIntent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri));
			if (IsIntentHandlerAvailable(viewIntent)) StartActivity(viewIntent);
		}

		bool IsIntentHandlerAvailable(Intent intent)
		{
			var packageManager = _context.PackageManager;
			// MatchDefaultOnly counts only activities accepting the default category, which
			// implicit intents started this way require.
			var list = packageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
			return list.Any();
		}

		void StartActivity(Intent intent)
		{
			// The stored context may not be an activity, and starting from such a context requires
			// the new-task flag.
			intent.AddFlags(ActivityFlags.NewTask);
			_context.StartActivity(intent);
		}
	}
}
