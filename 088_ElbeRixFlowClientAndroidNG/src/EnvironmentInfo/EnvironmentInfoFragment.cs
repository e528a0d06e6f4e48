/*
 * Shows details about the server and the app, plus a QR code bitmap, on an Android fragment. The
 * layout is inflated in OnCreateView, and on each OnResume the fragment asks the view injector for
 * its dependencies. Inject stores the overlay, enrols the fragment with the presenter and starts
 * the presenter's initialize command. Initialize fills the text fields and then runs the started
 * command behind the progress overlay. Started puts the QR bitmap into its image view.
 * ZXingQrCodeGenerator builds such bitmaps on a background task.
 */
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using ZXing.QrCode;
using ZXing;
using ZXing.Common;
using AndroidX.Fragment.App;
using System;
using Android.App;

namespace ElbeRix.Flow.Client.Android.NG.EnvironmentInfo
{
    public class EnvironmentInfoFragment : AndroidX.Fragment.App.Fragment, IEnvironmentInfoView<Bitmap>
    {
        /// <summary>
        /// Created in OnCreateView from the inflated layout. Initialize and Started find their
        /// views through it, so they depend on the view having been created first.
        /// </summary>
        private ViewDisposalBag _bag;
        /// <summary>
        /// Holds the unenrol handle returned by the presenter so that OnDestroy can release the
        /// enrolment.
        /// </summary>
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
        private ProgressOverlay _progressOverlay;

        /// <summary>
        /// Constructor the Android runtime uses when it wraps an existing Java object.
        /// </summary>
        protected EnvironmentInfoFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
        }

        public EnvironmentInfoFragment()
        {
        }

        public EnvironmentInfoFragment(int contentLayoutId) : base(contentLayoutId)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflating with a null parent means the root's layout parameters are not resolved
            // against the container.
            var layout = inflater.Inflate(Resource.Layout.Page_EnvironmentInfo, null);

            _bag = new ViewDisposalBag(layout);

            return layout;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Injection is requested on every resume, not once at creation, so Inject can run more
            // than once during the fragment's life.
            ViewInjector.Instance.Inject(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Releases the presenter enrolment that Inject stored.
            _presenterUnenroller.Do(u => u.Unenrol());
        }

        /// <summary>
        /// The overlay and Presenter are both set before OnInitialize starts, because Initialize
        /// reads both of them.
        /// </summary>
        public void Inject(IEnvironmentInfoPresenter<Bitmap> presenter, ProgressOverlay progressOverlay)
        {
            _progressOverlay = progressOverlay;
            _presenterUnenroller.Put(presenter.Enrol(this));

            Presenter = presenter;

            Presenter.OnInitialize.Start();
        }

        private IEnvironmentInfoPresenter<Bitmap> Presenter { get; set; }

        /// <summary>
        /// Fills the server name, address and version fields, writes a fixed label and the
        /// installed app version, then runs the started command behind the progress overlay.
        /// </summary>
        public void Initialize(string serverName, string serverVersion, string serverUrl)
        {
            _bag.TextView(Resource.Id.serverNameText).Text = serverName;
            _bag.TextView(Resource.Id.serverAddressText).Text = serverUrl;
            _bag.TextView(Resource.Id.serverVersionText).Text = serverVersion;
            _bag.TextView(Resource.Id.appVersionText).Text = "App version";
            _bag.TextView(Resource.Id.appVersionValue).Text = GetAppVersion();

            Presenter.OnStarted
                .InLoadMask(_progressOverlay)
                .Run();
        }

        /// <summary>
        /// Reads the version name of the installed package. On any exception, or when the package
        /// info is null, the fallback text is returned.
        /// </summary>
        private string GetAppVersion()
        {
            var appVersion = "Unknown version";

            try
            {
                // Flags of 0 ask for the basic package info only, with no extra sections.
                var packageInfo = Application.Context.ApplicationContext.PackageManager.GetPackageInfo(
                    Application.Context.ApplicationContext.PackageName, 0);

                if (packageInfo != null)
                    appVersion = packageInfo.VersionName;
            }
            catch
            {
                // Do nothing if they have an error. Version is already set
            }

            return appVersion;
        }

        /// <summary>
        /// Shows the QR bitmap in the server image view.
        /// </summary>
        public void Started(Bitmap qrCode)
        {
            _bag.ImageView(Resource.Id.serverQrImageView).SetImageBitmap(qrCode);
        }
    }

    /// <summary>
    /// QR code generator backed by ZXing. It encodes a string into a bit matrix whose width and
    /// height both come from SideLength, then paints that matrix into a bitmap.
    /// </summary>
    public class ZXingQrCodeGenerator : IQrCodeGenerator<Bitmap>
    {
        public ZXingQrCodeGenerator(int sideLength)
        {
            SideLength = sideLength;
        }

        public int SideLength { get; }

        /// <summary>
        /// Runs the encoding on a thread-pool task so that the calling thread, such as the UI
        /// thread, is not blocked while pixels are set.
        /// </summary>
        public async System.Threading.Tasks.Task<Bitmap> Generate(string value)
        {
            return await System.Threading.Tasks.Task.Run(() => GenerateSynchronously(value));
        }

        private Bitmap GenerateSynchronously(string value)
        {
            var qrWidth = SideLength;
            var qrHeight = SideLength;

            var writer = new QRCodeWriter();
            // Width and height both come from SideLength, so the code comes out square.
            var bitMatrix = writer.encode(value, BarcodeFormat.QR_CODE, qrWidth, qrHeight);
            return ToBitmap(bitMatrix);
        }

        private Bitmap ToBitmap(BitMatrix bits)
        {
            // Rgb565 has no alpha channel and uses two bytes per pixel, which is enough for pure
            // black and white.
            var bitmap = Bitmap.CreateBitmap(bits.Width, bits.Height, Bitmap.Config.Rgb565);
            // Writes one pixel per matrix cell, black where the cell is set and white where it is
            // not. For example, a 300 by 300 matrix means 90,000 SetPixel calls.
            for (var x = 0; x < bits.Width; x++)
                for (var y = 0; y < bits.Height; y++)
                    bitmap.SetPixel(x, y, bits[x, y] ? Color.Black : Color.White);

            return bitmap;
        }
    }
}
