/*
 * Receives intents for the custom scheme declared in its intent filter and dispatches them by
 * host. The openid host carries the sign-in redirect, which is passed to whoever subscribed to
 * Callbacks, such as the custom-tab browser. The runworkflow and ncflowsuccess hosts are handed to
 * WorkflowLinkHandler. MvvmCross setup is forced first so that services resolved later are
 * available.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Util;

using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;

using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using ElbeRix.Flow.Client.Core.ViewModels;

namespace ElbeRix.Flow.Client.Android.Helpers.OpenIdConnect
{
    using ElbeRix.Flow.Client.Android.Helpers.Links;

    [Activity(Label = "Flow 6", Icon = "@drawable/app_icon", Theme = "@style/Theme.Splash", Name = "elberix.flow.client.android.helpers.OidcCallbackActivity")]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "ncflow")]
    public class OidcCallbackActivity : Activity
    {
        const string OPEN_ID_HOST = "openid";
        const string LINK_RUN_WORKFLOW = "runworkflow";        

        // Static so that a subscriber holding no reference to this activity can register before
        // the activity exists; subscribers must remove themselves.
        public static event Action<string> Callbacks;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.oidc_callback_activity);
            // Makes sure the MvvmCross container is initialized even when the app is cold-started
            // by this link, because WorkflowLinkHandler resolves services through Mvx.
            Cirrious.MvvmCross.Droid.Platform.MvxAndroidSetupSingleton setupSingleton = Cirrious.MvvmCross.Droid.Platform.MvxAndroidSetupSingleton.EnsureSingletonAvailable(this.ApplicationContext);
            setupSingleton.EnsureInitialized();

            base.OnCreate(savedInstanceState);

            //Fix for signin error: OidcClient failed: ClientMalformedCallbackUrl OIDC client failure: ClientMalformedCallbackUrl
            if (Intent.Data.Host == OPEN_ID_HOST)
            {
                // With no subscriber there is no pending sign-in to complete, so the activity is
                // closed.
                if (Callbacks == null)
                    Finish();

                Callbacks?.Invoke(Intent.DataString);
            }
            else if (Intent.Data.Host == LINK_RUN_WORKFLOW || Intent.Data.Host == "ncflowsuccess")
            {
                // Workflow links are awaited here; a host other than the three handled names
                // leaves the activity open with its layout.
                await WorkflowLinkHandler.HandleWorkFlowIntent(this);
            }
        }
    }
}
