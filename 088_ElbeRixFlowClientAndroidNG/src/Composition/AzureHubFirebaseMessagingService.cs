using AndroidX.Core.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using AndroidX.Core.Content;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Firebase.Messaging;
using WindowsAzure.Messaging;
using Xamarin.Essentials;
using ElbeRix.Droid.CalendarControl;
using ElbeRix.Flow.Client.Android.NG.Notifications;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Composition
{
  ///<summary>
  /// Service to connect to the azure notification hub.
  /// Handles registering and multiple notification types.
  ///</summary>
  [Service(Exported = true), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
  [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
  public class AzureHubFirebaseMessagingService : FirebaseMessagingService, IPushNotificationService
  {
    //Channel for notification. Required for Android Version 8 (Oreo) and above
    public const string NotificationChannelId = "Flow Notifications";

    private static readonly int DefaultIcon = Resource.Drawable.ic_flow;
    //Required Parameter from data of the message
    private readonly string[] _requireParameters =
    {
      "Title", "Body",
      "ExecutionId", "ProcessId",
      "ThemeColor", "Icon",
      "NotificationType",
      "HelpRequestId",
    };

    //Hub for notifications
    private NotificationHub _hub;
    //Resolver of the small and large icons.
    private readonly IIconResolver _iconResolver;
    private readonly ColorMixer _colorMixer;
    private IPushTokenService? _tokenService;

    public AzureHubFirebaseMessagingService()
    {
      _colorMixer = new ColorMixer();
      _iconResolver = new IconResolver(this, new IconStringResourceIdMapper(this), DefaultIcon);

      ViewInjector.Instance.Inject(this);
    }

    public void Inject(IPushTokenService tokenService)
    {
      _tokenService = tokenService;
    }

    ///<summary>
    /// Used to extract notification data from received message.
    /// Data is used to find out, if message is a notification, and how to show notification.
    /// Do not compare the notification structure and handling to iOS because of stability and performance issues,
    /// It is not recommended to receive remote notifications separately without the use of the ios-notification-center or the notification hub.
    /// At least not for the personal notification at the moment.
    ///</summary>
    public override void OnMessageReceived(RemoteMessage message)
    {
      if (message.GetNotification() != null)
      {
        //When app in foreground this is called
        //When app in background, user notification is received and handled by android system
        //Data of the futures user notification is not processed/send!
        SendNotification(message.Data);
      }
      else
      {
        //If app in background actually data is not null
        SendNotification(message.Data);
      }
    }

    ///<summary>
    /// Create and show notification.
    ///</summary>
    private void SendNotification(IDictionary<string, string>? values)
    {
      // A message missing any of the eight keys is dropped silently; an empty value still passes
      // this check.
      if (values == null || !_requireParameters.All(values.ContainsKey)) return;

      var parameters = new NotificationParameters()
      {
        Title = values["Title"],
        Message = values["Body"],
        ExecutionId = values["ExecutionId"],
        ProcessId = values["ProcessId"],
        ThemeColor = values["ThemeColor"],
        IconString = values["Icon"],
        NotificationType = values["NotificationType"],
        HelpRequestId = values["HelpRequestId"],
      };

      var intent = new Intent(this, typeof(NotificationViewActivity));
      var bundle = new BundleBuilder()
        .WithString(NotificationViewBundleKeys.ExecutionIdKey, parameters.ExecutionId)
        .WithString(NotificationViewBundleKeys.NotificationTypeKey, parameters.NotificationType)
        .WithString(NotificationViewBundleKeys.NotificationHelpRequestIdKey, parameters.HelpRequestId)
        .Build();
      //Imported extra from the bundle in the notification view
      intent.PutExtra(NotificationViewBundleKeys.NotificationBundleKey, bundle);
      // Request code per process and the update flag, so each PendingIntent carries the latest
      // extras for its process; OneShot lets it fire only once.
      var pendingIntent = PendingIntent.GetActivity(this, Guid.Parse(parameters.ProcessId).GetHashCode(), intent,
        PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent | BuildCompat.BackgroundPendingIntentFlags);

      var notificationManager = NotificationManager.FromContext(this);
      //Use processId as notification id, so that different notifications for different processes can be created for the same notification type.
      //But each notification is only shown once and for the process of the process instance.
      var notificationId = Guid.Parse(parameters.ProcessId).GetHashCode();

      ShowNotification(parameters, pendingIntent, notificationManager, notificationId);
    }

    ///<summary>
    /// Show the notification.
    /// Add action, so that notification opens notification-view and not the process directly.
    ///</summary>
    private void ShowNotification(NotificationParameters parameters, PendingIntent intent, NotificationManager manager, int notificationId)
    {
      // From Android 8 (API 26) a notification needs a channel id, and older versions lack that
      // constructor.
      var notificationBuilder = Build.VERSION.SdkInt >= BuildVersionCodes.O ?
        new Notification.Builder(this, NotificationChannelId)
        : new Notification.Builder(this);

      //use notification small icon, because "The system uses this [large icon] definition to display notifications when your app sends them. To properly support notifications, we recommend you always define a small icon for your notifications by using setSmallIcon()":
      //https://developer.android.com/develop/ui/views/notifications/build-notification#SimpleNotification
      notificationBuilder
        .SetSmallIcon(Resource.Drawable.ic_flow_whitebody)
        .SetColor(new Color(ContextCompat.GetColor(this, Resource.Color.flow_blue)))
        .SetContentTitle(parameters.Title)
        .SetContentText(parameters.Message)
        .SetAutoCancel(true) //notification should be removed after user clicked on it
        .SetContentIntent(intent);

      // Below Android 8 sound, vibration and priority are set on each notification; from 8 on they
      // come from the channel.
      if (Build.VERSION.SdkInt < BuildVersionCodes.O)
      {
        notificationBuilder.SetDefaults(NotificationDefaults.All)
          .SetPriority((int)NotificationPriority.High);
      }

      // The large icon is only built when an icon string is present, so ThemeColor is parsed only
      // in that case.
      if (!string.IsNullOrEmpty(parameters.IconString))
      {
        //use icon-string(same as ios) and resolve icon for notification
        notificationBuilder.SetLargeIcon(GetWorkflowIcon(parameters.IconString, parameters.ThemeColor));
      }

      manager.Notify(notificationId, notificationBuilder.Build());
    }

    public override void OnNewToken(string token)
    {
      // The hub registration catches its own errors, so the token is always saved and the device
      // token update still runs.
      SendRegistrationToServer(token);
      // Assumes Inject has already run from the constructor; a null service here throws.
      _tokenService!.SaveToken(token);
      _tokenService.TryUpdateDeviceToken();
    }

    private void SendRegistrationToServer(string token)
    {
      try
      {
        _hub = new NotificationHub("Clients", "Endpoint=sb://<your-namespace>.servicebus.windows.net/;SharedAccessKeyName=<key-name>;SharedAccessKey=<shared-access-key>", this);
        var reg = _hub.Register(token);
        global::Android.Util.Log.Debug(nameof(AzureHubFirebaseMessagingService), $@"Registration: {reg.RegistrationId}");
      }
      catch
      {
        // ignored
      }
    }

    ///<summary>
    /// Create icon-bitmap with background of color and margin of stroke width
    ///</summary>
    private Bitmap GetWorkflowIcon(string iconString, string themeColor)
    {
      var resolvedIcon = _iconResolver.Resolve(iconString);
      // ParseColor throws on an unreadable colour string, which stops the notification from being
      // shown.
      var color = Color.ParseColor(themeColor);

      //112dp needed because xamarin/microsoft icons are too small
      var iconSize = this.DpToPx(112);


      // The glyph is tinted white or black, whichever ColorMixer picks as the readable text colour
      // on the circle.
      var drawable = resolvedIcon.GetIcon().ToBitMap(GetIconColor(color).ToSome());
      var bitmap = Bitmap.CreateBitmap(iconSize, iconSize, drawable.GetConfig());

      var canvas = new Canvas(bitmap);
      var paint = new Paint()
      {
        Color = color,
        Flags = PaintFlags.AntiAlias,
      };
      paint.SetStyle(Paint.Style.Fill);

      // The bitmap is square, so half its width is both the circle's centre and its radius, and
      // the circle fills the whole bitmap.
      var circleRadius = bitmap.Width / 2.0f;
      canvas.DrawCircle(circleRadius, circleRadius, circleRadius, paint);

      // Centres the glyph on both axes, using one offset for x and y. Example: a 336 px canvas
      // with a 200 px glyph gives an offset of 68 px.
      var left = (iconSize - drawable.Width) / 2.0f;
      canvas.DrawBitmap(drawable, left, left, null);

      return bitmap;
    }

    private Color GetIconColor(Color iconCircleColor)
    {
      var color = iconCircleColor.ToColorCode();
      var textColor = _colorMixer.CreateTextColor(color);

      if (textColor.Equals(ColorCode.White))
      {
        return Color.White;
      }

      return new Color(ContextCompat.GetColor(this, Resource.Color.black));
    }
  }

  /// <summary>
  /// Model for the received message from the data store.
  /// </summary>
  internal class NotificationParameters
  {
    public string Title { get; set; }
    public string Message { get; set; }

    public string ExecutionId { get; set; }
    public string ProcessId { get; set; }

    public string ThemeColor { get; set; }
    public string IconString { get; set; }

    public string NotificationType { get; set; }
    public string HelpRequestId { get; set; }
  }
}
