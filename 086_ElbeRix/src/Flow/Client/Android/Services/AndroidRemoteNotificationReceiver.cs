/*
 * Receives Firebase messages and turns them into system notifications. A message carrying the test
 * key is shown from its notification payload under a fresh random id. Any other message is read
 * from seven data keys and shown with a tap action that opens PickUpExecutionView for the
 * execution. Its notification id is the hash of the parsed process GUID, so a later message for
 * the same process replaces the earlier notification and DeleteNotification can cancel it. On
 * Android O and later a channel is created before posting; older versions set defaults and
 * priority on the builder instead.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Firebase.Messaging;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Views;
using ElbeRix.Flow.Client.MvvmCross;

namespace ElbeRix.Flow.Client.Android.Services
{
    /// <summary>
    /// Exported with the MESSAGING_EVENT filter so Firebase can route incoming messages to
    /// OnMessageReceived.
    /// </summary>
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class AndroidRemoteNotificationReceiver : FirebaseMessagingService
    {
        // Used as both the channel id and the channel's visible name.
        private const string NOTIFICATION_CHANNEL = "Executions";

        public static void DeleteNotification(Guid processId, Context context)
        {
            // The hash of the same GUID matches the id computed in ShowNotification from the
            // parsed process id string, which is what lets this call cancel that notification.
            var notificationId = processId.GetHashCode();
            var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Cancel(notificationId);
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            if (message.Data.ContainsKey(FlowApplication.NOTIFICATION_TEST_MESSAGE))
            {
                var notification = message.GetNotification();
                ShowTestNotification(notification.Title, notification.Body);
            }
            else
            {
                // Every one of these keys is read with the indexer, so a non-test message is
                // expected to carry all seven.
                var title = message.Data["Title"];
                var body = message.Data["Body"];
                var executionId = message.Data["ExecutionId"];
                var processId = message.Data["ProcessId"];
                var themeColor = message.Data["ThemeColor"];
                var icon = message.Data["Icon"];
                var notificationType = message.Data["NotificationType"];
                ShowNotification(title, body, executionId, themeColor, icon, processId, notificationType);
            }
        }

        private void ShowTestNotification(string title, string body)
        {
            var builder = new NotificationCompat.Builder(this, NOTIFICATION_CHANNEL)
                .SetSmallIcon(Resource.Drawable.ic_stat_ic_notification)
                .SetContentTitle(title)
                .SetContentText(body)
                .SetDefaults((int)NotificationDefaults.All)
                .SetColor(Resources.GetColor(Resource.Color.primaryColor))
                .SetLargeIcon(BitmapFactory.DecodeResource(Resources, Resource.Mipmap.ic_launcher));

            var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                CreateNotificationChannel(notificationManager);
            // A new random id per test message, so test notifications pile up instead of replacing
            // one another.
            var notificationId = Guid.NewGuid().GetHashCode();
            notificationManager.Notify(notificationId, builder.Build());
        }

        private void ShowNotification(string title, string message, string executionId, string themeColor, string iconString, string processId, string notificationType)
        {
            var intent = new Intent(this, typeof(PickUpExecutionView));
            intent.PutExtra("ExecutionId", executionId);
            intent.PutExtra("ThemeColor", themeColor);
            intent.PutExtra("NotificationType", notificationType);
            // The request code is derived from the execution id, so each execution gets its own PendingIntent.
            var pendingIntent = PendingIntent.GetActivity(this, executionId.GetHashCode(), intent, PendingIntentFlags.OneShot);

            // Guid.Parse throws on a malformed process id. For a valid one the same GUID, whether
            // written in upper or lower case, gives the same hash, so the id is stable per
            // process.
            var notificationId = Guid.Parse(processId).GetHashCode();

            var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
            // Notification channels exist only from Android O, so the older path sets priority and
            // defaults directly on the notification.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                ShowNotification(title, message, themeColor, iconString, pendingIntent, notificationId, notificationManager);
            else
                ShowPreOreoNotification(title, message, themeColor, iconString, pendingIntent, notificationId, notificationManager);
        }

        private void ShowNotification(string title, string message, string themeColor, string iconString, PendingIntent pendingIntent, int notificationId, NotificationManager notificationManager)
        {
            // Creating a channel with an id that already exists does not create a second one, so
            // this runs before every notification.
            CreateNotificationChannel(notificationManager);

            var builder = new Notification.Builder(this, NOTIFICATION_CHANNEL)
                .SetSmallIcon(Resource.Drawable.ic_stat_ic_notification)
                .SetColor(Resources.GetColor(Resource.Color.primaryColor))
                .SetContentTitle(title)
                .SetContentText(message)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            // The large workflow icon is added only when the message named one; otherwise just the
            // small icon shows.
            if (!String.IsNullOrEmpty(iconString))
            {
                var icon = GetWorkflowIcon(iconString, themeColor);
                builder.SetLargeIcon(icon);
            }
            notificationManager.Notify(notificationId, builder.Build());
        }

        private static void CreateNotificationChannel(NotificationManager notificationManager)
        {
            // High importance with public lock-screen visibility lets the notification pop up and
            // show its content on the lock screen.
            var channel = new NotificationChannel(NOTIFICATION_CHANNEL,
                NOTIFICATION_CHANNEL, NotificationImportance.High)
            {
                LockscreenVisibility = NotificationVisibility.Public
            };
            channel.SetShowBadge(true);
            channel.EnableLights(true);
            channel.EnableVibration(true);
            notificationManager.CreateNotificationChannel(channel);
        }

        private void ShowPreOreoNotification(string title, string message, string themeColor, string iconString, PendingIntent pendingIntent, int notificationId, NotificationManager notificationManager)
        {
            // Without a channel, sound, vibration and lights come from SetDefaults, and urgency
            // comes from SetPriority.
            var builder = new Notification.Builder(this)
                .SetSmallIcon(Resource.Drawable.ic_stat_ic_notification)
                .SetColor(Resources.GetColor(Resource.Color.primaryColor))
                .SetContentTitle(title)
                .SetContentText(message)
                .SetDefaults(NotificationDefaults.All)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent)
                .SetPriority((int)NotificationPriority.High);

            if (!String.IsNullOrEmpty(iconString))
            {
                var icon = GetWorkflowIcon(iconString, themeColor);
                builder.SetLargeIcon(icon);
            }
            notificationManager.Notify(notificationId, builder.Build());
        }

        // Draws the icon on a filled circle 64 dp wide. A stored workflow icon at the push scale
        // is drawn over the theme colour, or over white when no theme colour is given. Without an
        // app instance or that stored icon, the notification icon is drawn over the primary
        // colour.
        private Bitmap GetWorkflowIcon(string iconString, string themeColor)
        {
            Bitmap bitmap;
            var color = Color.White;
            if (App.Instance != null && App.Instance.IconStorage.Exists(iconString, FlowApplication.PUSH_NOTIFICATION_ICON_SCALE))
            {
                bitmap = BitmapFactory.DecodeFile(App.Instance.IconStorage.GetNativeIconPath(iconString, FlowApplication.PUSH_NOTIFICATION_ICON_SCALE));
                if (!String.IsNullOrEmpty(themeColor))
                    color = Color.ParseColor(themeColor);
            }
            else
            {
                bitmap = BitmapFactory.DecodeResource(Resources, Resource.Drawable.ic_stat_ic_notification);
                color = Resources.GetColor(Resource.Color.primaryColor);
            }

            var bitmapSize = ViewEx.DpToPx(ApplicationContext, 64);
            var roundedBitmap = Bitmap.CreateBitmap(bitmapSize, bitmapSize, bitmap.GetConfig());
            var canvas = new Canvas(roundedBitmap);
            var paint = new Paint() { Color = color, Flags = PaintFlags.AntiAlias };
            paint.SetStyle(Paint.Style.Fill);
            // Half the canvas side serves as both centre coordinate and radius, so the circle
            // touches all four edges.
            var circleSize = (float)bitmapSize / 2;
            canvas.DrawCircle(circleSize, circleSize, circleSize, paint);
            // The icon is centred by its width on both axes: with a 64 dp canvas of 128 px and a
            // 96 px wide icon, x = (128 - 96) / 2 = 16, so it is drawn at (16, 16).
            var x = (bitmapSize - bitmap.Width) / 2f;
            canvas.DrawBitmap(bitmap, x, x, null);
            return roundedBitmap;
        }
    }
}
