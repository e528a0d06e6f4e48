/*
 * Inline image control bound to an ImageViewerViewModel. Setting ViewModel finds the child views
 * and sizes the wrapper to its content for http or https URIs, or to 200 px otherwise. It then
 * loads the image from the URL with FFImageLoading, or shows a blocked icon. A successful load
 * runs SaveBitmap, which records the cached file path and name and enables taps. A tap starts
 * ImageViewerFullScreenActitivy with those values. ViewModel must be set after the children exist,
 * since OnViewModelSet looks them up by id.
 */
namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.ImageViewer
{
    using System;
    using System.Threading.Tasks;
    using global::Android.Content;
    using global::Android.Graphics.Drawables;
    using global::Android.OS;
    using global::Android.Runtime;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Droid.Platform;
    using FFImageLoading;
    using FFImageLoading.Cache;
    using FFImageLoading.Views;
    using FFImageLoading.Work;
    using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
    using Color = global::Android.Graphics.Color;

    public class ImageViewerView : LinearLayout
    {
        /// <summary>
        /// Local path of the loaded image, filled by SaveBitmap and handed to the full-screen
        /// activity.
        /// </summary>
        private string filePath;
        private string lastPathSegment;
        private ImageViewAsync imageView;
        private View overlay;
        private FrameLayout imageViewWrapper;
        /// <summary>
        /// Pending load, kept so it can be cancelled on detach; stays null for invalid links.
        /// </summary>
        private IScheduledWork loadImageTask;
        private ImageViewerViewModel viewModel;

        public ImageViewerViewModel ViewModel
        {
            get
            {
                return this.viewModel;
            }

            set
            {
                this.viewModel = value;
                if (this.viewModel != null)
                {
                    this.OnViewModelSet();
                }
            }
        }

        public ImageViewerView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        private void OnViewModelSet()
        {
            this.overlay = FindViewById<View>(Resource.Id.model_overlay_layout);
            this.overlay.Visibility = ViewStates.Gone;
            this.imageView = FindViewById<ImageViewAsync>(Resource.Id.imgView);
            this.imageViewWrapper = FindViewById<FrameLayout>(Resource.Id.imgView_wrapper);

            var imageParams = imageView.LayoutParameters;
            imageParams.Width = ViewGroup.LayoutParams.MatchParent;
            imageParams.Height = ViewGroup.LayoutParams.WrapContent;
            // Padding and minimum height are raw pixel values.
            imageView.SetPadding(20, 20, 20, 20);
            imageView.SetMinimumHeight(200);
            var imageViewWrapperParams = imageViewWrapper.LayoutParameters;

            if (IsValidLink)
            {
                imageViewWrapperParams.Width = ViewGroup.LayoutParams.MatchParent;
                imageViewWrapperParams.Height = ViewGroup.LayoutParams.WrapContent;
            }
            else
            {
                imageViewWrapperParams.Width = ViewGroup.LayoutParams.MatchParent;
                // Without a loadable link the wrapper is fixed at 200 px tall to frame the blocked
                // icon.
                imageViewWrapperParams.Height = 200;
            }

            imageViewWrapper.SetBackgroundResource(Resource.Drawable.DataEntryListHReadBackground);
            if (IsValidLink)
            {
                // Taps are only wired for http or https links; SetImage then keeps the view
                // unclickable until SaveBitmap runs.
                this.imageView.Click += this.ImageViewOnClick;
            }

            SetImage(this.ViewModel.URI);

            // Prefixed with the control index so each viewer carries its own control's prefix.
            this.imageView.ContentDescription = ViewModel.ControlIndexPrefix + "image";
        }

        private bool IsValidLink => IsValidUri(ViewModel?.URI);

        private bool IsValidUri(string uri)
        {
            Uri result;
            var validUri = Uri.TryCreate(uri, UriKind.Absolute, out result) && (result.Scheme == Uri.UriSchemeHttp || result.Scheme == Uri.UriSchemeHttps);
            return validUri;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            if (this.imageView.HasOnClickListeners)
            {
                this.imageView.Click -= this.ImageViewOnClick;
            }
            // Stops a load still pending so it does not complete into the detached view.
            if (this.loadImageTask != null && !this.loadImageTask.IsCancelled)
            {
                this.loadImageTask.Cancel();
            }

            this.overlay.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The overlay and Clickable=false block repeat taps. The bundle is built on a background
        /// task, then the activity is started on the current top activity's UI thread, where the
        /// overlay is hidden and taps re-enabled.
        /// </summary>
        private void ImageViewOnClick(object o, EventArgs eventArgs)
        {
            overlay.Visibility = ViewStates.Visible;
            imageView.Clickable = false;
            var intent = new Intent(this.Context, typeof(ImageViewerFullScreenActitivy));
            intent.SetAction(Intent.ActionView);

            Task.Run(() =>
                         {
                             Bundle bundle = new Bundle();
                             // The full-screen activity loads from this local file, and uses
                             // lastPathSegment as the file name when handing the image to another
                             // app.
                             bundle.PutString("imagePath", this.filePath);
                             bundle.PutString("lastPathSegment", this.lastPathSegment);
                             bundle.PutString("OpenInImageAppText", this.ViewModel.OpenInImageAppText);
                             bundle.PutString("CloseText", this.ViewModel.CloseText);
                             bundle.PutString("imageUrl", this.ViewModel.URI);
                             intent.PutExtras(bundle);

                             Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity.RunOnUiThread(
                                 () =>
                                     {
                                         Context.StartActivity(intent);
                                         overlay.Visibility = ViewStates.Gone;
                                         imageView.Clickable = true;
                                     });
                         });
        }

        private void SetImage(string url)
        {
            // Taps stay off until SaveBitmap confirms a successful load.
            imageView.Clickable = false;
            if (!this.IsValidLink)
            {
                ImageService.Instance.LoadCompiledResource("icon_image_upload_blocked.png").Into(this.imageView);
                return;
            }

            // Retries up to 3 times at 200 ms intervals. Failure goes to OnError and success to
            // SaveBitmap.
            this.loadImageTask = ImageService.Instance
                .LoadUrl(url)
                .LoadingPlaceholder("icon_download.png", ImageSource.CompiledResource)
                .ErrorPlaceholder("icon_image_upload_blocked.png", ImageSource.CompiledResource)
                .WithCache(CacheType.All)
                .Retry(3, 200)
                .Error(this.OnError)
                .Success(this.SaveBitmap).Into(this.imageView);
        }

        private void OnError(Exception obj)
        {
            // After a failed load the view stays untappable, since there is no file to open full
            // screen.
            this.imageView.Clickable = false;
        }

        /// <summary>
        /// Runs the layout changes on the current top activity's UI thread. Once an image is
        /// present, the wrapper switches to wrap content and drops its placeholder background.
        /// </summary>
        private void SaveBitmap(ImageInformation arg1, LoadingResult arg2)
        {
            Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity.RunOnUiThread(
                        () =>
                                {
                                    var imageParams = imageView.LayoutParameters;
                                    imageParams.Width = ViewGroup.LayoutParams.MatchParent;
                                    imageParams.Height = ViewGroup.LayoutParams.WrapContent;
                                    imageView.SetMinimumHeight(200);

                                    var imageViewWrapperParams = imageViewWrapper.LayoutParameters;
                                    imageViewWrapperParams.Width = ViewGroup.LayoutParams.MatchParent;
                                    imageViewWrapperParams.Height = ViewGroup.LayoutParams.WrapContent;
                                    imageViewWrapper.Background = null;

                                    imageViewWrapper.Invalidate();
                                    imageView.Invalidate();

                                    // FilePath is preferred, with Path as the fallback. The name
                                    // is Path's last segment, so ".../img/photo.jpg" gives
                                    // "photo.jpg".
                                    filePath = arg1.FilePath ?? arg1.Path;
                                    lastPathSegment = global::Android.Net.Uri.Parse(arg1.Path).LastPathSegment;
                                    // Taps are re-enabled only while the view model's URI is still
                                    // an http or https link.
                                    if (IsValidLink)
                                    {
                                        imageView.Clickable = true;
                                    }
                                });
        }
    }
}
