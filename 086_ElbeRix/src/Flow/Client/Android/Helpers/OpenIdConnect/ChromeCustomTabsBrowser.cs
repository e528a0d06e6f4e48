/*
 * Implements the OIDC client's browser interface with a Chrome Custom Tab. For sign-in,
 * InvokeAsync opens the start URL and returns a task that completes only when OidcCallbackActivity
 * raises its static Callbacks event with the redirect URL. For logout, it starts the URL and
 * completes at once with a success result. The two classes share state only through that static
 * event.
 */
using IdentityModel.OidcClient.Browser;
using System.Threading.Tasks;
using Android.App;
using Android.Content;


namespace ElbeRix.Flow.Client.Android.Helpers.OpenIdConnect
{
    using global::Android.Graphics;
    using global::Android.Net;
    using global::Android.Support.CustomTabs;
    using IdentityModel.OidcClient.Browser;
    using System;
    using System.Threading.Tasks;

    public class ChromeCustomTabsBrowser : IBrowser
    {
        private readonly Activity _context;
        /// <summary>
        /// Fixed per instance; decides whether InvokeAsync waits for a redirect or completes
        /// immediately.
        /// </summary>
        readonly bool logout;
        readonly CustomTabsActivityManager _manager;
        public ChromeCustomTabsBrowser(Activity context, bool logout)
        {
            _context = context;
            this.logout = logout;

            _manager = new CustomTabsActivityManager(_context);
        }

        public Task<BrowserResult> InvokeAsync(BrowserOptions options)
        {
            var task = new TaskCompletionSource<BrowserResult>();

            CustomTabsIntent.Builder intentBuilder = new CustomTabsIntent.Builder(_manager.Session)
                       .SetToolbarColor(Color.Argb(255, 52, 152, 219)) // Nice blue!
                       .SetShowTitle(true).EnableUrlBarHiding();

            CustomTabsIntent intent = intentBuilder.Build();

            // Declared as null first so the lambda can refer to itself when it unsubscribes.
            Action<string> callback = null;

            callback = url =>
            {
                // Unsubscribing before completing means one redirect completes exactly one pending
                // call, so a later redirect does not call SetResult on this source again.
                OidcCallbackActivity.Callbacks -= callback;
                task.SetResult(new BrowserResult { Response = url });
            };
            global::Android.Net.Uri u = global::Android.Net.Uri.Parse(options.StartUrl);
            // For logout no handler is registered, so the returned task is completed right after launch.
            if (this.logout)
            {
                //for logout, do not wait for resume
                intent.Intent.SetData(u);
                _context.StartActivity(intent.Intent);
                task.SetResult(new BrowserResult { ResultType = BrowserResultType.Success });
            }
            else
            {
                OidcCallbackActivity.Callbacks += callback;
                // The handler is attached before the tab opens, so it is already in place when the
                // redirect activity starts.
                intent.LaunchUrl(_context, u);

            }
            return task.Task;
        }

    }
}
