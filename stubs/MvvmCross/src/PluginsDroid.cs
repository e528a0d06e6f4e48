// Plain stand-ins for the MvvmCross 3 plugins whose Android parts the legacy app (086) loads: file store (the app's
// files folder), location watcher, picture chooser, phone call, e-mail, web browser, JSON, download cache,
// visibility and network. Each plugin's loader registers its service. Called members only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;

namespace Cirrious.MvvmCross.Plugins.File
{
    /// <summary>
    /// Android plugin services for MvvmCross: each PluginLoader's EnsureLoaded registers one
    /// singleton in Mvx, either a separate service or the loader itself. The Json, DownloadCache,
    /// Visibility and Network loaders register nothing, and the Messenger loader adds a hub only
    /// when none resolves yet. Phone, e-mail and browser tasks start activities from the
    /// application context with NewTask.
    /// </summary>
    public interface IMvxFileStore
    {
        string NativePath(string path);
        string PathCombine(string items0, string items1);
        bool Exists(string path);
        bool FolderExists(string folderPath);
        void EnsureFolderExists(string folderPath);
        void DeleteFolder(string folderPath, bool recursive);
        void DeleteFile(string path);
        IEnumerable<string> GetFilesIn(string folderPath);
        void WriteFile(string path, IEnumerable<byte> contents);
    }
    /// <summary>Files under the app's files folder; paths are relative to it.</summary>
    public class MvxAndroidFileStore : IMvxFileStore
    {
        private static string Root => Application.Context.FilesDir.AbsolutePath;
        public string NativePath(string path) => Path.IsPathRooted(path) ? path : Path.Combine(Root, path);
        public string PathCombine(string items0, string items1) => Path.Combine(items0, items1);
        public bool Exists(string path) => System.IO.File.Exists(NativePath(path));
        public bool FolderExists(string folderPath) => Directory.Exists(NativePath(folderPath));
        public void EnsureFolderExists(string folderPath) => Directory.CreateDirectory(NativePath(folderPath));
        public void DeleteFolder(string folderPath, bool recursive) => Directory.Delete(NativePath(folderPath), recursive);
        public void DeleteFile(string path) => System.IO.File.Delete(NativePath(path));
        public IEnumerable<string> GetFilesIn(string folderPath) => Directory.GetFiles(NativePath(folderPath)).Select(Path.GetFileName);
        public void WriteFile(string path, IEnumerable<byte> contents) => System.IO.File.WriteAllBytes(NativePath(path), contents.ToArray());
    }
    public class PluginLoader : IMvxPluginLoader { public void EnsureLoaded() => Mvx.RegisterSingleton(typeof(IMvxFileStore), new MvxAndroidFileStore()); }
}

namespace Cirrious.MvvmCross.Plugins.Location
{
    public class MvxCoordinates { public double Latitude { get; set; } public double Longitude { get; set; } public double? Accuracy { get; set; } public double? Altitude { get; set; } }
    public class MvxGeoLocation { public MvxCoordinates Coordinates { get; set; } = new(); public DateTimeOffset Timestamp { get; set; } }
    public class MvxLocationOptions { }
    public class MvxLocationError { public MvxLocationError(string code) { Code = code; } public string Code { get; } }
    public interface IMvxLocationWatcher
    {
        void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error);
        void Stop();
        MvxGeoLocation CurrentLocation { get; }
    }
    /// <summary>Reports the device's last known location (the stand-in's location manager), or an error without one.</summary>
    public class MvxAndroidLocationWatcher : IMvxLocationWatcher
    {
        public MvxGeoLocation CurrentLocation { get; private set; }
        /// <summary>
        /// Unlike the real Android watcher, which subscribes to location updates and reports each
        /// fix, this reads the last known GPS location once per Start; with no fix only the error
        /// callback runs.
        /// </summary>
        public void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error)
        {
            var manager = (Android.Locations.LocationManager)Application.Context.GetSystemService(Context.LocationService);
            var last = manager?.GetLastKnownLocation(Android.Locations.LocationManager.GpsProvider);
            if (last == null) { error(new MvxLocationError("PositionUnavailable")); return; }
            CurrentLocation = new MvxGeoLocation { Coordinates = new MvxCoordinates { Latitude = last.Latitude, Longitude = last.Longitude }, Timestamp = DateTimeOffset.Now };
            success(CurrentLocation);
        }
        /// <summary>
        /// Empty here, since Start keeps no subscription to cancel.
        /// </summary>
        public void Stop() { }
    }
    public class PluginLoader : IMvxPluginLoader { public void EnsureLoaded() => Mvx.RegisterSingleton(typeof(IMvxLocationWatcher), new MvxAndroidLocationWatcher()); }
}

namespace Cirrious.MvvmCross.Plugins.PictureChooser
{
    public interface IMvxPictureChooserTask
    {
        Task<Stream> ChoosePictureFromLibraryAsync(int maxPixelDimension, int percentQuality);
        Task<Stream> TakePictureAsync(int maxPixelDimension, int percentQuality);
    }
    /// <summary>No camera or gallery on the stand-in: the user cancels (no picture).</summary>
    public class MvxPictureChooserTask : IMvxPictureChooserTask
    {
        /// <summary>
        /// Both complete at once with a null stream and open no gallery or camera, where the real
        /// plugin starts a picking or capture activity.
        /// </summary>
        public Task<Stream> ChoosePictureFromLibraryAsync(int maxPixelDimension, int percentQuality) => Task.FromResult<Stream>(null);
        public Task<Stream> TakePictureAsync(int maxPixelDimension, int percentQuality) => Task.FromResult<Stream>(null);
    }
    public class PluginLoader : IMvxPluginLoader { public void EnsureLoaded() => Mvx.RegisterSingleton(typeof(IMvxPictureChooserTask), new MvxPictureChooserTask()); }
}

namespace Cirrious.MvvmCross.Plugins.PhoneCall
{
    public interface IMvxPhoneCallTask { void MakePhoneCall(string name, string number); }
    public class PluginLoader : IMvxPluginLoader, IMvxPhoneCallTask
    {
        public void EnsureLoaded() => Mvx.RegisterSingleton(typeof(IMvxPhoneCallTask), this);
        public void MakePhoneCall(string name, string number) =>
            Application.Context.StartActivity(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + number)).AddFlags(ActivityFlags.NewTask));
    }
}

namespace Cirrious.MvvmCross.Plugins.Email
{
    public interface IMvxComposeEmailTask { void ComposeEmail(string to, string cc, string subject, string body, bool? isHtml, string dialogTitle, IEnumerable<object> attachments); }
    public class PluginLoader : IMvxPluginLoader, IMvxComposeEmailTask
    {
        public void EnsureLoaded() => Mvx.RegisterSingleton(typeof(IMvxComposeEmailTask), this);
        /// <summary>
        /// Only the to address reaches the intent; cc, subject, body and attachments are ignored,
        /// unlike the real task.
        /// </summary>
        public void ComposeEmail(string to, string cc, string subject, string body, bool? isHtml, string dialogTitle, IEnumerable<object> attachments) =>
            Application.Context.StartActivity(new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:" + to)).AddFlags(ActivityFlags.NewTask));
    }
}

namespace Cirrious.MvvmCross.Plugins.WebBrowser
{
    public interface IMvxWebBrowserTask { void ShowWebPage(string url); }
    public class PluginLoader : IMvxPluginLoader, IMvxWebBrowserTask
    {
        public void EnsureLoaded() => Mvx.RegisterSingleton(typeof(IMvxWebBrowserTask), this);
        public void ShowWebPage(string url) => Application.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)).AddFlags(ActivityFlags.NewTask));
    }
}

namespace Cirrious.MvvmCross.Plugins.Json { public class PluginLoader : IMvxPluginLoader { public void EnsureLoaded() { } } }
namespace Cirrious.MvvmCross.Plugins.DownloadCache { public class PluginLoader : IMvxPluginLoader { public void EnsureLoaded() { } } }
namespace Cirrious.MvvmCross.Plugins.Visibility { public class PluginLoader : IMvxPluginLoader { public void EnsureLoaded() { } } }
namespace Cirrious.MvvmCross.Plugins.Network { public class PluginLoader : IMvxPluginLoader { public void EnsureLoaded() { } } }
namespace Cirrious.MvvmCross.Plugins.Messenger { public class PluginLoader : IMvxPluginLoader { public void EnsureLoaded() { if (!Mvx.CanResolve<IMvxMessenger>()) Mvx.RegisterSingleton(typeof(IMvxMessenger), new MvxMessengerHub()); } } }

namespace Cirrious.MvvmCross.Plugins.Network.Droid { public partial class Resource { public partial class String { public static int ApplicationName; public static int Hello; } } }

namespace Cirrious.CrossCore.IoC { public class MvxPropertyInjector { } }

namespace Acr.MvvmCross.Plugins.BarCodeScanner
{
    public class BarCodeResult { public bool Success { get; set; } public string Code { get; set; } }
    public interface IBarCodeService { Task<BarCodeResult> Read(); }
    /// <summary>Reads a barcode with the camera scanner (ZXing's, on the stand-in); a cancelled scan is no success.</summary>
    public class PluginLoader : IMvxPluginLoader, IBarCodeService
    {
        public void EnsureLoaded() => Mvx.RegisterSingleton(typeof(IBarCodeService), this);
        public async Task<BarCodeResult> Read()
        {
            var result = await new ZXing.Mobile.MobileBarcodeScanner().Scan();
            return new BarCodeResult { Success = result != null, Code = result?.Text };
        }
    }
    namespace Droid
    {
        public partial class Resource
        {
            public partial class Id { public static int contentFrame; }
            public partial class Layout { public static int zxingscanneractivitylayout; public static int zxingscannerfragmentlayout; }
            public partial class String { public static int ApplicationName; public static int Hello; }
        }
    }
}
