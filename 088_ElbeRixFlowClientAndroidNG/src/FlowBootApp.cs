/*
 * Sets up app-wide services when the Android process starts: the view injector, App Center
 * analytics and crash reporting, the Syncfusion license, and a notification channel plus Firebase
 * when Google Play Services is present. When an exception goes unhandled, the command logger's
 * current data is written to a file in the app's files directory. App Center's attachment callback
 * later reads that file and attaches it to crash reports, together with the session's user and
 * server. The writer and the reader agree only through the shared log file path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content.PM;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using Firebase;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Composition;
using ElbeRix.Flow.Client.Presenter.Shared.Logging;
using ElbeRix.Framework.Util;
using Syncfusion.Licensing;

namespace ElbeRix.Flow.Client.Android.NG
{
    [Application]
    public class FlowBootApp : Application
    {
        /// <summary>
        /// The runtime uses this constructor when it wraps an existing Java-side instance.
        /// </summary>
        protected FlowBootApp(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
        {
        }

        public FlowBootApp()
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // Kept in a local so the crash-attachment callback below can capture it and read
            // session data.
            var injector = new AndroidViewInjector(this);

            ViewInjector.Instance = injector;

            AppCenter.Start("<APPCENTER_APP_SECRET>",
                typeof(Analytics), typeof(Crashes));

            SyncfusionLicenseProvider.RegisterLicense(
                "<SYNCFUSION_LICENSE_KEY>");

            // On devices without Play Services, both the notification channel and Firebase setup
            // are skipped.
            if (IsPlayServicesAvailable())
            {
                CreateNotificationChannel();
                FirebaseApp.InitializeApp(this);
            }

            Crashes.GetErrorAttachments = (report) =>
            {
                var attachments = new List<ErrorAttachmentLog>();

                // Session info is added only when session data is present.
                injector.GetSessionData().IfSome(d =>
                {
                    attachments.Add(ErrorAttachmentLog.AttachmentWithText(
                        $"User: {d.User}\nServer: {d.Server}",
                        "sessionInfo.txt"));
                });

                // No file exists until an unhandled exception has been written, so the report then
                // carries only session info, or an empty array.
                if (!File.Exists(GetLogFilePath()))
                {
                    return attachments.ToArray();
                }

                var logData = File.ReadAllText(GetLogFilePath(), Encoding.UTF8);

                attachments.Add(ErrorAttachmentLog.AttachmentWithText(logData, $"ActionLogs.txt"));

                return attachments.ToArray();
            };

            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;

            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;

        }

        private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            WriteCurrentActionsToLog();
        }

        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            WriteCurrentActionsToLog();
        }

        private void WriteCurrentActionsToLog()
        {
            // Each write replaces the whole file, so only the most recent snapshot is kept.
            var logData = CommandLogger.Instance.GetLogData();

            File.WriteAllText(GetLogFilePath(), logData, Encoding.UTF8);
        }

        private void CreateNotificationChannel()
        {
            // Notification channels exist only from API 26 (Oreo); older versions skip this step.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var channel = new NotificationChannel("Flow Notifications", "Flow Notifications", NotificationImportance.Max)
                {
                    LockscreenVisibility = NotificationVisibility.Public
                };

                channel.SetShowBadge(true);
                channel.EnableLights(true);
                channel.EnableVibration(true);

                var manager = (NotificationManager)GetSystemService(Service.NotificationService);

                // If the service lookup returns null, no channel is created.
                manager?.CreateNotificationChannel(channel);
            }
        }

        private bool IsPlayServicesAvailable()
        {
            var googleApiAvailibility = GoogleApiAvailability.Instance;
            return googleApiAvailibility.IsGooglePlayServicesAvailable(this) == ConnectionResult.Success;
        }

        private string GetLogFilePath()
        {
            // The writer and the crash callback both use this one path.
            return Path.Combine(ApplicationContext.FilesDir.Path, "CrashActionLog.txt");
        }
    }
}
