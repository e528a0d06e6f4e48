/*
 * Handles a tapped push notification: it reads the execution id, theme colour, notification type
 * and help-request flag from the intent extras and passes them to the view model. Type 1 opens a
 * help request when that feature is on; every other case loads the execution.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Core.ViewModels;
using System;
using ElbeRix.Coding.FeatureFlags;
using ElbeRix.Flow.Client.MvvmCross.Helpers;

namespace ElbeRix.Flow.Client.Android.Views
{
    [Activity(Label = "Pick up execution", Theme = "@android:style/Theme.Holo.Light", NoHistory = true)]
    [MvxViewFor(typeof(PickUpExecutionViewModel))]
    public class PickUpExecutionView : Helpers.BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Missing extras default to empty strings, and the help-request flag defaults to
            // "False".
            var executionIdFromPush = this.Intent.Extras.GetString("ExecutionId", "");
            var colorFromPushNotification = this.Intent.Extras.GetString("ThemeColor", "");
            var notificationType = this.Intent.Extras.GetString("NotificationType", "");
            var helpRequestPushNotification = this.Intent.Extras.GetString("IsHelpRequest", "False");

            // Parse failures leave notificationTypeInt at 0, which falls through to loading the
            // execution.
            Int32.TryParse(notificationType, out int notificationTypeInt);

            PushNotificationParameters pushNotificationParameters = new PushNotificationParameters { ExecutionId = executionIdFromPush, ThemeColor = colorFromPushNotification, IsHelpRequest = helpRequestPushNotification };

            // The help-request path marks the parameters as a help request regardless of the
            // extra, then returns so the execution load does not also run.
            if (FeatureSet.Local.HasFeature(FlowFeature.HelpRequestButton) && notificationTypeInt == 1)
            {
                pushNotificationParameters.IsHelpRequest = "True";
                ((PickUpExecutionViewModel)this.ViewModel).TryShowHelpRequestCommand.Execute(pushNotificationParameters);
                return;
            }

            ((PickUpExecutionViewModel)this.ViewModel).TryLoadExecutionCommand.Execute(pushNotificationParameters);
        }

    }
}
