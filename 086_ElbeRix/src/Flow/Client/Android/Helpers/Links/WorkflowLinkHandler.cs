/*
 * Routes an incoming workflow link from an activity's intent to the right screen.
 * HandleWorkFlowIntent first reads a shared preference. If a control-update id is stored, the link
 * is launched or saved directly. Otherwise the link's query is saved and, depending on server
 * contact, the link goes through HandleFlowLink or to the unconnected screen. HandleFlowLink
 * either brings the task to the front and launches the link in an already running main screen, or
 * starts the home or sign-in screen with the link data attached. The calling activity is finished
 * on every path except the control-update one.
 */
namespace ElbeRix.Flow.Client.Android.Helpers.Links
{
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Content.PM;
    using global::Android.Util;
    using Cirrious.CrossCore;
    using ElbeRix.Flow.Client.Android.Views;
    using ElbeRix.Flow.Client.MvvmCross.Helpers;
    using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
    using System;
    using System.Net.Http;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;

    public class WorkflowLinkHandler
    {
        public static async Task HandleWorkFlowIntent(Activity activity)
        {
            var externalLinkLauncher = Mvx.Resolve<Client.MvvmCross.Services.Interfaces.ILaunchFromExternalLinkService>();

            // The intent must carry data; a null Data makes this line throw.
            Uri data = new Uri(activity.Intent.Data.ToString());

            // When a control-update id is stored, the link goes straight to the launcher and this
            // activity is left open.
            if (!string.IsNullOrEmpty(Mvx.Resolve<Client.MvvmCross.Services.Interfaces.ISharedPreferencesService>().GetSharedString(SharedPrefsKeys.CONTROL_TO_UPDATE_ID)))
            {
                await externalLinkLauncher.LaunchWorkFlowLinkOrSaveForLaterExcecution(data);
                return;
            }
            else
            {
                // Only the link's query string is stored, and this happens before any navigation
                // is attempted.
                externalLinkLauncher.SaveStartableWorkFlow(data.Query);

                if (externalLinkLauncher.HaveServerContact())
                {
                    var serverContact = await HandleFlowLink(externalLinkLauncher, activity);
                    // HandleFlowLink has already finished the activity in both of its outcomes;
                    // true returns here, while false falls through to the final Finish.
                    if (serverContact)
                        return;
                }
                else
                {
                    Log.Debug("Starting Oidc...", "Disconnected from server, starting UnconnectedView....");
                    var intent = new Intent(activity, typeof(UnconnectedView));
                    // ClearTop with SingleTop reuses an existing UnconnectedView at the top of the
                    // task instead of stacking a new instance.
                    intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    intent.SetData(activity.Intent.Data);
                    intent.SetAction("MAIN");
                    intent.AddCategory("LAUNCHER");
                    intent.SetData(activity.Intent.Data);
                    activity.StartActivity(intent);
                }

            }

            Log.Debug("Starting Oidc...", "Starting Oidc... Finnishcing");
            activity.Finish();
        }

        /// <summary>
        /// Handles the flow link.
        /// </summary>
        /// <returns><c>true</c>, if flow link was handled, <c>false</c> otherwise.</returns>
        /// <param name="externalLinkLauncher">External link launcher.</param>
        /// <param name="activity">Activity.</param>
        public static async Task<bool> HandleFlowLink(Client.MvvmCross.Services.Interfaces.ILaunchFromExternalLinkService externalLinkLauncher, Activity activity)
        {
            // When the activity is one of the app's own main screens, this task is moved to the
            // front and the link is launched in place; true tells the caller the link was handled.
            if (activity is HomeView || activity is EnterView || activity is UnconnectedView || activity is ExecutionManager.Activities.MainExecutionActivity)
            {
                Log.Debug("Starting Oidc...", "TopActivity: " + activity.GetType());   
                ActivityManager myActivityManager = (ActivityManager) activity.GetSystemService(Context.ActivityService);
                myActivityManager.MoveTaskToFront(activity.TaskId, MoveTaskFlags.WithHome);
                await Mvx.Resolve<ILaunchFromExternalLinkService>().LaunchWorkFlowLinkOrSaveForLaterExcecution(new Uri(activity.Intent.Data.ToString()));
                activity.Finish();
                return true;
            }

            // For any other activity, the link data is forwarded to the home screen or the sign-in
            // screen depending on sign-in state, and false is returned even though navigation was
            // started.
            if (externalLinkLauncher.IsSignedIn())
            {
                Log.Debug("Starting Oidc...", "Signed in, starting HomeView....");
                var intent = new Intent(activity, typeof(HomeView));
                intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.SetAction("MAIN");
                intent.AddCategory("LAUNCHER");
                // The original link URI travels in the new intent so the started screen receives
                // it.
                intent.SetData(activity.Intent.Data);
                activity.StartActivity(intent);
                activity.Finish();
            }
            else
            {
                Log.Debug("Starting Oidc...", "NOT Signed in, starting EnterView....");
                var intent = new Intent(activity, typeof(EnterView));
                intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.SetAction("MAIN");
                intent.AddCategory("LAUNCHER");
                intent.SetData(activity.Intent.Data);
                activity.StartActivity(intent);
                activity.Finish();
            }
            return false;
        }
    }
}
