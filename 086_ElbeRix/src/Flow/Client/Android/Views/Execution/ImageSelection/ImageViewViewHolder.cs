/*
 * Holds one image-selection cell. The constructor sizes the image and its selection wrapper from a
 * pixel value. SetImage loads a URL asynchronously into the image view with placeholders, caching
 * and retries. Disposing the holder also disposes the image view.
 */
using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Views;
using ElbeRix.Flow.Client.Android.ExecutionManager.Activities;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.MvvmCross.Resources;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.HistoryEvents;
using Android.Support.V7.Widget;
using Android.Views;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using ElbeRix.Flow.Client.Android.ExecutionManager.Templates;
using ElbeRix.Flow.Client.Android.Helpers;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Execution.ImageSelection
{
    public class ImageViewViewHolder : MvxViewHolder
    {
        public ImageViewViewHolder(View itemView, Cirrious.MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext context, int width, int height)
            : base(itemView, context)
        {
            // The item layout must contain imageViewAsync, or the next lines fail.
            ImageView = itemView.FindViewById<ImageViewAsync>(Resource.Id.imageViewAsync);

            // Both dimensions come from the height argument, so the image is square.
            ImageView.LayoutParameters.Width = height;
            ImageView.LayoutParameters.Height = height;
            // The selection wrapper is 9 pixels larger than the image in each dimension. For
            // example, a 308 px image gets a 317 px wrapper.
            itemView.DoById<RelativeLayout>(Resource.Id.imageSelectedWrapper, imageSelectedWrapper =>
            {
                imageSelectedWrapper.LayoutParameters.Width = height + 9;
                imageSelectedWrapper.LayoutParameters.Height = height + 9;
            });
            
        }

        public ImageViewAsync ImageView { get; }

        public void SetImage(string url)
        {
            // Shows a bundled download icon while loading and a blocked icon on failure. It caches
            // in memory and on disk, and retries up to 3 times with a 200 ms delay.
            ImageService.Instance.LoadUrl(url)
                .LoadingPlaceholder("icon_download.png", FFImageLoading.Work.ImageSource.CompiledResource)
                .ErrorPlaceholder("icon_image_upload_blocked.png", FFImageLoading.Work.ImageSource.CompiledResource)
                .WithCache(CacheType.All)
                .Retry(3, 200)
                .Into(ImageView);
        }

        protected override void Dispose(bool disposing)
        {
            // The image view is released before the base holder is disposed.
            ImageView?.Dispose();
            base.Dispose(disposing);
        }
    }
}
