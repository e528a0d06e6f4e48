// Stand-ins for the vendor SDKs the apps call that NuGet does not serve here: Glide and FFImageLoading
// (image loading: files are read, nothing is decoded), Flexbox, Google Play services (no Play services
// on this device: location comes from the LocationManager stand-in), Firebase messaging, Azure
// notification hubs, App Center (crash reports are kept in memory), Plugin.SecureStorage (kept in
// memory), ZXing.Mobile's camera scanner (no camera: a scan returns what a caller queued), the
// Honeywell and Datalogic scanner SDKs (no scanner hardware) and the Android HTTP handler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;

namespace Bumptech.Glide
{
    public class Glide : Java.Lang.Object
    {
        public static RequestManager With(Android.Views.View view) => new();
        public static RequestManager With(Context context) => new();
        public static RequestManager With(AndroidX.Fragment.App.Fragment fragment) => new();
    }
    public class RequestManager : Java.Lang.Object
    {
        public RequestBuilder AsFile() => new RequestBuilder(true);
        public RequestBuilder AsBitmap() => new RequestBuilder(false);
        public RequestBuilder Load(string url) => new RequestBuilder(false).Load(url);
        public RequestBuilder Load(Java.IO.File file) => new RequestBuilder(false).Load(file);
        public RequestBuilder Load(Android.Net.Uri uri) => new RequestBuilder(false).Load(uri?.ToString());
        /// <summary>
        /// Does nothing here, while Glide's Clear cancels the view's pending load and releases the
        /// image it shows.
        /// </summary>
        public void Clear(Android.Views.View view) { }
    }
    /// <summary>Loads local files only (there is no network image cache): the listener hears of the result.</summary>
    public class RequestBuilder : Java.Lang.Object
    {
        private readonly bool asFile;
        private string source;
        private Request.IRequestListener listener;
        internal RequestBuilder(bool asFile) { this.asFile = asFile; }
        public RequestBuilder Load(string url) { source = url; return this; }
        public RequestBuilder Load(Java.IO.File file) { source = file?.AbsolutePath; return this; }
        public RequestBuilder Load(Android.Net.Uri uri) { source = uri?.ToString(); return this; }
        public RequestBuilder Listener(Request.IRequestListener l) { listener = l; return this; }
        /// <summary>
        /// This and the option calls below only return the builder, so cache strategy,
        /// downsampling, placeholder, error image, crop and size change nothing here. In Glide they
        /// shape the request, and the Error image is shown when a load fails.
        /// </summary>
        public RequestBuilder SetDiskCacheStrategy(Bumptech.Glide.Load.Engine.DiskCacheStrategy s) => this;
        public RequestBuilder Downsample(Bumptech.Glide.Load.Resource.Bitmap.DownsampleStrategy s) => this;
        public RequestBuilder Placeholder(int id) => this;
        public RequestBuilder Error(int id) => this;
        public RequestBuilder CenterCrop() => this;
        public RequestBuilder FitCenter() => this;
        public RequestBuilder Override(int w, int h) => this;
        private string Path => source != null && source.StartsWith("file://") ? new Uri(source).LocalPath : source;
        /// <summary>
        /// The asFile flag is never read, so Get always gives a Java.IO.File, even after AsBitmap,
        /// where Glide would give a Bitmap.
        /// </summary>
        public Request.IFutureTarget Submit() => new Request.FutureTarget(Path);
        public Request.Target.ITarget Into(Android.Widget.ImageView view)
        {
            var target = new Request.Target.DrawableImageViewTarget(view);
            if (Path != null && System.IO.File.Exists(Path))
            {
                var bitmap = Android.Graphics.BitmapFactory.DecodeFile(Path);
                if (listener?.OnResourceReady(bitmap, source, target, Bumptech.Glide.Load.DataSource.Local, true) != true) view.SetImageBitmap(bitmap);
            }
            else listener?.OnLoadFailed(new Bumptech.Glide.Load.Engine.GlideException("Not found: " + source), source, target, false);
            return target;
        }
    }
}
namespace Bumptech.Glide.Request
{
    public interface IRequestListener
    {
        bool OnLoadFailed(Load.Engine.GlideException p0, Java.Lang.Object p1, Target.ITarget p2, bool p3);
        bool OnResourceReady(Java.Lang.Object p0, Java.Lang.Object p1, Target.ITarget p2, Load.DataSource p3, bool p4);
    }
    public interface IFutureTarget { Java.Lang.Object Get(); }
    internal sealed class FutureTarget(string path) : Java.Lang.Object, IFutureTarget
    {
        /// <summary>
        /// Throws GlideException itself, where Glide's future wraps a failed load in an
        /// ExecutionException.
        /// </summary>
        public Java.Lang.Object Get() => path != null && System.IO.File.Exists(path) ? new Java.IO.File(path) : throw new Load.Engine.GlideException("Not found: " + path);
    }
    public class RequestOptions : Java.Lang.Object { }
}
namespace Bumptech.Glide.Request.Target
{
    public interface ITarget { }
    public class ImageViewTarget(Android.Widget.ImageView view) : Java.Lang.Object, ITarget { public Android.Widget.ImageView View => view; }
    public class DrawableImageViewTarget(Android.Widget.ImageView view) : ImageViewTarget(view);
}
namespace Bumptech.Glide.Load
{
    public sealed class DataSource : Java.Lang.Object { public static readonly DataSource Local = new(), Remote = new(), MemoryCache = new(), DataDiskCache = new(), ResourceDiskCache = new(); }
}
namespace Bumptech.Glide.Load.Engine
{
    public class GlideException : Java.Lang.Exception { public GlideException(string message) : base(message) { } }
    public sealed class DiskCacheStrategy : Java.Lang.Object { public static readonly DiskCacheStrategy All = new(), None = new(), Data = new(), Resource = new(), Automatic = new(); }
}
namespace Bumptech.Glide.Load.Resource.Bitmap
{
    public sealed class DownsampleStrategy : Java.Lang.Object { public static readonly DownsampleStrategy CenterInside = new(), FitCenter = new(), CenterOutside = new(), None = new(); }
}

namespace FFImageLoading
{
    public interface IImageService { }
    public class ImageService : IImageService { public static IImageService Instance { get; } = new ImageService(); }
}

namespace Com.Google.Android.Flexbox
{
    public class FlexboxLayoutManager : AndroidX.RecyclerView.Widget.RecyclerView.LayoutManager
    {
        /// <summary>
        /// The one-argument constructor leaves FlexWrap at NoWrap, unlike Flexbox, whose default is
        /// Wrap.
        /// </summary>
        public FlexboxLayoutManager(Context context) { } public FlexboxLayoutManager(Context context, int direction, int wrap) { FlexDirection = direction; FlexWrap = wrap; }
        public int FlexDirection { get; set; } public int FlexWrap { get; set; } public int JustifyContent { get; set; } public int AlignItems { get; set; }
        public new class LayoutParams : AndroidX.RecyclerView.Widget.RecyclerView.LayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { } public LayoutParams(global::Android.Views.ViewGroup.LayoutParams s) : base(s) { }
            public float FlexGrow { get; set; } public float FlexShrink { get; set; } public float FlexBasisPercent { get; set; } public bool WrapBefore { get; set; } public int AlignSelf { get; set; }
            public int MinWidth { get; set; } public int MaxWidth { get; set; }
        }
    }
    public static class FlexDirection { public const int Row = 0, RowReverse = 1, Column = 2, ColumnReverse = 3; }
    public static class FlexWrap { public const int NoWrap = 0, Wrap = 1, WrapReverse = 2; }
    public static class JustifyContent { public const int FlexStart = 0, FlexEnd = 1, Center = 2, SpaceBetween = 3, SpaceAround = 4, SpaceEvenly = 5; }
    public static class AlignItems { public const int FlexStart = 0, FlexEnd = 1, Center = 2, Baseline = 3, Stretch = 4; }
}

namespace Android.Gms.Common
{
    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new();
        /// <summary>This device has no Google Play services.</summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.ServiceMissing;
    }
    public static class ConnectionResult { public const int Success = 0, ServiceMissing = 1, ServiceVersionUpdateRequired = 2, ServiceDisabled = 3; }
}
namespace Android.Gms.Common.Apis
{
    public class ApiException : Java.Lang.Exception { public ApiException(string message) : base(message) { } public int StatusCode { get; set; } }
    public class ResolvableApiException : ApiException { public ResolvableApiException(string message) : base(message) { } public void StartResolutionForResult(Android.App.Activity activity, int requestCode) { } }
}
namespace Android.Gms.Location
{
    public abstract class LocationCallback : Java.Lang.Object { public virtual void OnLocationResult(LocationResult result) { } public virtual void OnLocationAvailability(LocationAvailability availability) { } }
    public class LocationAvailability : Java.Lang.Object { public bool IsLocationAvailable => Android.Locations.LocationManager.Current != null; }
    public class LocationResult : Java.Lang.Object { public LocationResult(IList<Android.Locations.Location> locations) { Locations = locations; } public IList<Android.Locations.Location> Locations { get; } public Android.Locations.Location LastLocation => Locations.LastOrDefault(); }
    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100, PriorityBalancedPowerAccuracy = 102, PriorityLowPower = 104, PriorityNoPower = 105;
        public int Priority { get; private set; }
        public LocationRequest SetPriority(int p) { Priority = p; return this; }
        /// <summary>
        /// Interval, fastest interval and number of updates are ignored, unlike Play services,
        /// where they pace and bound the updates.
        /// </summary>
        public LocationRequest SetInterval(long ms) => this; public LocationRequest SetFastestInterval(long ms) => this; public LocationRequest SetNumUpdates(int n) => this;
        public static LocationRequest Create() => new();
    }
    public interface IFusedLocationProviderClient
    {
        Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Android.OS.Looper looper);
        void RequestLocationUpdates(LocationRequest request, LocationCallback callback, Android.OS.Looper looper);
        Task RemoveLocationUpdatesAsync(LocationCallback callback);
        Task<Android.Locations.Location> GetLastLocationAsync();
    }
    /// <summary>The fused provider of this device reports the LocationManager stand-in's position.</summary>
    internal sealed class FusedLocationProviderClient : Java.Lang.Object, IFusedLocationProviderClient
    {
        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Android.OS.Looper looper) { RequestLocationUpdates(request, callback, looper); return Task.CompletedTask; }
        public void RequestLocationUpdates(LocationRequest request, LocationCallback callback, Android.OS.Looper looper)
        {
            var current = Android.Locations.LocationManager.Current;
            if (current != null) new Android.OS.Handler(looper ?? Android.OS.Looper.MainLooper).Post(() => callback.OnLocationResult(new LocationResult(new[] { current })));
        }
        public Task RemoveLocationUpdatesAsync(LocationCallback callback) => Task.CompletedTask;
        public Task<Android.Locations.Location> GetLastLocationAsync() => Task.FromResult(Android.Locations.LocationManager.Current);
    }
    public static class LocationServices
    {
        public static IFusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient();
        public static SettingsClient GetSettingsClient(Context context) => new();
    }
    public class SettingsClient : Java.Lang.Object
    {
        /// <summary>
        /// Always succeeds, even with no position, while in Play services an unmet setting fails
        /// the task with a ResolvableApiException.
        /// </summary>
        public Task<LocationSettingsResponse> CheckLocationSettingsAsync(LocationSettingsRequest request) => Task.FromResult(new LocationSettingsResponse());
    }
    public class LocationSettingsRequest : Java.Lang.Object { public class Builder : Java.Lang.Object { public Builder AddLocationRequest(LocationRequest r) => this; public Builder SetAlwaysShow(bool s) => this; public LocationSettingsRequest Build() => new(); } }
    public class LocationSettingsResponse : Java.Lang.Object { public LocationSettingsStates LocationSettingsStates { get; } = new(); }
    public class LocationSettingsStates : Java.Lang.Object { public bool IsLocationUsable => Android.Locations.LocationManager.Current != null; public bool IsGpsUsable => IsLocationUsable; }
}

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object { public static FirebaseApp InitializeApp(Context context) => new(); }
}
namespace Firebase.Messaging
{
    public abstract class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
        public override IBinder OnBind(Intent intent) => null;
    }
    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data, Notification notification = null) { Data = data; this.notification = notification; }
        private readonly Notification notification;
        public IDictionary<string, string> Data { get; }
        public Notification GetNotification() => notification;
        public class Notification : Java.Lang.Object { public string Title { get; set; } public string Body { get; set; } }
    }
}
namespace WindowsAzure.Messaging
{
    public class NotificationHub : Java.Lang.Object
    {
        public NotificationHub(string hubPath, string connectionString, Context context = null) { }
        /// <summary>There is no notification hub to reach from here: registrations are refused.</summary>
        public Registration Register(string token, params string[] tags) => throw new Java.Lang.Exception("No notification hub can be reached");
        public void UnregisterAll(string token) { }
    }
    public class Registration : Java.Lang.Object { public string RegistrationId { get; set; } }
}

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Configured { get; private set; }
        /// <summary>
        /// Ignores the secret and services and only sets Configured. SetEnabledAsync below does not
        /// change what IsEnabledAsync reports, while in App Center disabling it does.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) => Configured = true;
        public static Task<bool> IsEnabledAsync() => Task.FromResult(Configured);
        public static Task SetEnabledAsync(bool enabled) => Task.CompletedTask;
    }
}
namespace Microsoft.AppCenter.Analytics { public static class Analytics { public static void TrackEvent(string name, IDictionary<string, string> properties = null) { } } }
namespace Microsoft.AppCenter.Crashes
{
    /// <summary>Crash reports stay in this process: tracked errors are kept in Tracked.</summary>
    public static class Crashes
    {
        public static readonly List<(Exception Error, ErrorAttachmentLog[] Attachments)> Tracked = new();
        public static GetErrorAttachmentsCallback GetErrorAttachments { get; set; }
        /// <summary>
        /// The properties are dropped and only the exception and attachments are kept, while App
        /// Center sends the properties with the report.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments) { lock (Tracked) Tracked.Add((exception, attachments)); }
        /// <summary>
        /// Always false, so GetErrorAttachments is never called here. App Center reports a crash of
        /// the previous session and asks that callback for its attachments.
        /// </summary>
        public static Task<bool> HasCrashedInLastSessionAsync() => Task.FromResult(false);
    }
    public delegate IEnumerable<ErrorAttachmentLog> GetErrorAttachmentsCallback(ErrorReport report);
    public class ErrorReport { public string Id { get; set; } }
    public class ErrorAttachmentLog
    {
        public string FileName { get; private set; } public string ContentType { get; private set; } public byte[] Data { get; private set; }
        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) => new() { FileName = fileName, ContentType = "text/plain", Data = System.Text.Encoding.UTF8.GetBytes(text ?? "") };
        public static ErrorAttachmentLog AttachmentWithBinary(byte[] data, string fileName, string contentType) => new() { FileName = fileName, ContentType = contentType, Data = data };
    }
}

namespace Plugin.SecureStorage
{
    public interface ISecureStorage { bool SetValue(string key, string value); string GetValue(string key, string defaultValue = null); bool DeleteKey(string key); bool HasKey(string key); }
    /// <summary>The device's key store: values are kept in memory for the process.</summary>
    public static class CrossSecureStorage { public static ISecureStorage Current { get; } = new Store(); }
    internal sealed class Store : ISecureStorage
    {
        private readonly Dictionary<string, string> values = new();
        public bool SetValue(string key, string value) { lock (values) values[key] = value; return true; }
        public string GetValue(string key, string defaultValue = null) { lock (values) return values.TryGetValue(key, out var v) ? v : defaultValue; }
        public bool DeleteKey(string key) { lock (values) return values.Remove(key); }
        public bool HasKey(string key) { lock (values) return values.ContainsKey(key); }
    }
}

namespace Xamarin.Android.Net
{
    /// <summary>The platform HTTP handler: on this machine the managed socket handler does the work.</summary>
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler
    {
        public AndroidClientHandler() { ServerCertificateCustomValidationCallback = (_, _, _, errors) => errors == System.Net.Security.SslPolicyErrors.None || ServerCertificateCustomValidation; }
        /// <summary>Whether server certificates are taken without a check (off; tests with a local test certificate turn it on).</summary>
        public static bool ServerCertificateCustomValidation { get; set; }
    }
}

namespace ZXing.Mobile
{
    public interface IMobileBarcodeScanner { Task<ZXing.Result> Scan(); Task<ZXing.Result> Scan(MobileBarcodeScanningOptions options); void Cancel(); void ToggleTorch(); bool UseCustomOverlay { get; set; } View CustomOverlay { get; set; } string TopText { get; set; } string BottomText { get; set; } }
    public class MobileBarcodeScanningOptions { public bool? TryHarder { get; set; } public List<ZXing.BarcodeFormat> PossibleFormats { get; set; } public bool AutoRotate { get; set; } public static MobileBarcodeScanningOptions Default => new(); }
    /// <summary>No camera here: a scan opens the scanner activity, which answers the next text a caller queued (a cancelled scan when none is) and closes.</summary>
    public class MobileBarcodeScanner : IMobileBarcodeScanner
    {
        public static readonly Queue<string> Queued = new();
        public static void Initialize(Application application) { }
        public bool UseCustomOverlay { get; set; } public View CustomOverlay { get; set; } public string TopText { get; set; } public string BottomText { get; set; }
        public bool IsTorchOn { get; private set; }
        public Task<ZXing.Result> Scan() => Scan(null);
        public Task<ZXing.Result> Scan(MobileBarcodeScanningOptions options)
        {
            var scan = new TaskCompletionSource<ZXing.Result>();
            ZxingActivity.Scan = scan;
            Platform.StartActivity(Platform.Application, new Android.Content.Intent(Platform.Application, typeof(ZxingActivity)) { Flags = Android.Content.ActivityFlags.NewTask }, null);
            return scan.Task;
        }
        /// <summary>
        /// Cancel does nothing, while ZXing.Mobile closes an open scanner. ToggleTorch only flips
        /// IsTorchOn, as there is no camera light.
        /// </summary>
        public void Cancel() { } public void ToggleTorch() => IsTorchOn = !IsTorchOn;
    }
    public class ZxingActivity : Activity
    {
        internal static TaskCompletionSource<ZXing.Result> Scan;
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // Every queued text comes back as a QR_CODE result, whatever formats the options
            // allow. An empty queue gives null, as a cancelled scan does in ZXing.Mobile.
            lock (MobileBarcodeScanner.Queued) Scan.TrySetResult(MobileBarcodeScanner.Queued.Count > 0 ? new ZXing.Result(MobileBarcodeScanner.Queued.Dequeue(), null, null, ZXing.BarcodeFormat.QR_CODE) : null);
            Finish();
        }
    }
}

namespace Com.Honeywell.Aidc
{
    /// <summary>Honeywell's scanner service: not on this device, so the creation callback never comes.</summary>
    public class AidcManager : Java.Lang.Object
    {
        public static void Create(Context context, ICreatedCallback callback) { }
        public BarcodeReader CreateBarcodeReader() => new();
        public void Close() { }
        public interface ICreatedCallback { void OnCreated(AidcManager manager); }
    }
    public class BarcodeReader : Java.Lang.Object
    {
        public const string PropertyTriggerControlMode = "TRIG_CONTROL_MODE", TriggerControlModeAutoControl = "autoControl", TriggerControlModeClientControl = "clientControl", PropertyDataProcessorDataIntent = "DPR_DATA_INTENT";
        public IDictionary<string, Java.Lang.Object> AllProperties { get; } = new Dictionary<string, Java.Lang.Object>();
        public IDictionary<string, Java.Lang.Object> AllDefaultProperties => new Dictionary<string, Java.Lang.Object>();
        public void SetProperties(IDictionary<string, Java.Lang.Object> properties) { foreach (var kv in properties) AllProperties[kv.Key] = kv.Value; }
        public void SetProperty(string key, string value) => AllProperties[key] = value;
        public void SetProperty(string key, bool value) => AllProperties[key] = value;
        public void SetProperty(string key, int value) => AllProperties[key] = value;
        public void AddBarcodeListener(IBarcodeListener l) { } public void RemoveBarcodeListener(IBarcodeListener l) { }
        public void StartPropertyEditor(Context context) { }
        public void Claim() { } public void Release() { } public void Close() { } public void Aim(bool on) { } public void Light(bool on) { } public void Decode(bool on) { }
        public interface IBarcodeListener { void OnBarcodeEvent(BarcodeReadEvent p0); void OnFailureEvent(BarcodeFailureEvent p0); }
    }
    public class BarcodeReadEvent : Java.Lang.Object { public string BarcodeData { get; set; } public string CodeId { get; set; } public string AimId { get; set; } }
    public class BarcodeFailureEvent : Java.Lang.Object { }
    public class ScannerUnavailableException : Java.Lang.Exception { }
    public class ScannerNotClaimedException : Java.Lang.Exception { }
    public class UnsupportedPropertyException : Java.Lang.Exception { }
}

namespace Com.Datalogic.Decode
{
    /// <summary>Datalogic's decoder service: not on this device, so no reads come.</summary>
    public class BarcodeManager : Java.Lang.Object
    {
        public int AddReadListener(IReadListener l) => 0; public int RemoveReadListener(IReadListener l) => 0;
        public int StartDecode() => 0; public int StopDecode() => 0; public int PressTrigger() => 0; public int ReleaseTrigger() => 0;
    }
    public interface IReadListener { void OnRead(IDecodeResult p0); }
    public interface IDecodeResult { string Text { get; } byte[] GetRawData(); BarcodeID BarcodeID { get; } }
    public sealed class BarcodeID : Java.Lang.Object { }
    public class DecodeException : Java.Lang.Exception { public DecodeException(string message) : base(message) { } }
}
namespace Android.OS { public class DeadObjectException : Android.OS.RemoteException { } public class RemoteException : Java.Lang.Exception { } }
