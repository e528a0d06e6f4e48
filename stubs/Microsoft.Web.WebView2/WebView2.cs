// Stand-in for Microsoft.Web.WebView2 (not served here; a Windows browser engine): the WebView2
// Windows Forms control and the CoreWebView2 members 020 uses. There is no engine behind it:
// Navigate records the address and raises NavigationStarting, EnsureCoreWebView2Async makes the
// core and reports the start, permissions and cookies are plain records.
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2PermissionKind { UnknownPermission, Microphone, Camera, Geolocation, Notifications, OtherSensors, ClipboardRead }

    public enum CoreWebView2PermissionState { Default, Allow, Deny }

    public class CoreWebView2PermissionRequestedEventArgs : EventArgs
    {
        public CoreWebView2PermissionKind PermissionKind { get; init; }
        public CoreWebView2PermissionState State { get; set; }
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        public string Uri { get; init; }
        public bool Cancel { get; set; }
    }

    public class CoreWebView2InitializationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; init; }
    }

    public class CoreWebView2Settings
    {
        public bool AreBrowserAcceleratorKeysEnabled { get; set; } = true;
    }

    public class CoreWebView2CookieManager
    {
        public List<string> Cookies { get; } = new();

        public void DeleteAllCookies() => Cookies.Clear();
    }

    public class CoreWebView2EnvironmentOptions
    {
        public bool AllowSingleSignOnUsingOSPrimaryAccount { get; set; }
    }

    public class CoreWebView2Environment
    {
        public string UserDataFolder { get; private init; }

        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null,
            CoreWebView2EnvironmentOptions options = null) =>
            Task.FromResult(new CoreWebView2Environment { UserDataFolder = userDataFolder });
    }

    public class CoreWebView2
    {
        internal WinForms.WebView2 Owner { get; init; }

        public CoreWebView2Settings Settings { get; } = new();

        public CoreWebView2CookieManager CookieManager { get; } = new();

        public string Source { get; private set; }

        public event EventHandler<CoreWebView2PermissionRequestedEventArgs> PermissionRequested;

        /// <summary>Raises NavigationStarting; the address is kept unless a handler cancels it.</summary>
        public void Navigate(string uri)
        {
            var args = new CoreWebView2NavigationStartingEventArgs { Uri = uri };
            Owner?.OnNavigationStarting(args);
            if (!args.Cancel)
            {
                Source = uri;
            }
        }

        public CoreWebView2PermissionState RequestPermission(CoreWebView2PermissionKind kind)
        {
            var args = new CoreWebView2PermissionRequestedEventArgs { PermissionKind = kind };
            PermissionRequested?.Invoke(this, args);
            return args.State;
        }
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        public CoreWebView2 CoreWebView2 { get; private set; }

        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;

        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;

        internal void OnNavigationStarting(CoreWebView2NavigationStartingEventArgs args) => NavigationStarting?.Invoke(this, args);

        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            if (CoreWebView2 == null)
            {
                CoreWebView2 = new CoreWebView2 { Owner = this };
                CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs { IsSuccess = true });
            }

            return Task.CompletedTask;
        }
    }
}
