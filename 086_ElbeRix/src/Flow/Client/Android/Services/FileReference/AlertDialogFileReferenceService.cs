/*
 * Shows a list dialog of four image sizes and passes the chosen ImageSizeMode, together with the
 * URI given at construction, to the stored callback.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Strings;
using static Android.Views.View;
using Uri = Android.Net.Uri;

namespace ElbeRix.Flow.Client.Android.Services.FileReference
{
    /// <summary>
    /// Deriving from Java.Lang.Object lets the instance be handed to Android as the dialog's click
    /// listener.
    /// </summary>
    public class AlertDialogFileReferenceService : Java.Lang.Object, IDialogInterfaceOnClickListener
    {
        public ImageSizeMode SelectedSize;
        public ImageSizeMode imageSizeMode { get; private set; }

        private Action<Uri, ImageSizeMode> SelectedImageSize;
        private Uri uri;

        public AlertDialogFileReferenceService(Action<Uri, ImageSizeMode> action, Uri uri)
        {
            SelectedImageSize = action;
            this.uri = uri;
        }

        public void ShowAlertDialog(Activity activity, string title, Translations translation)
        {
            var titleView = new TextView(activity);
            titleView.SetText(title, TextView.BufferType.Normal);
            titleView.TextAlignment = TextAlignment.Center;
            titleView.Gravity = GravityFlags.Center;
            titleView.TextSize = 24;

            // The item order must match the index mapping in Size: small, medium, large, then
            // actual size.
            var items = new string[] { translation.SizeSmall, translation.SizeMedium,
                        translation.SizeLarge, translation.SizeActualSize };

            AlertDialog.Builder alertDialogBuilder = new AlertDialog.Builder(activity);
            alertDialogBuilder.SetCustomTitle(titleView);
            alertDialogBuilder.SetItems(items, this);
            alertDialogBuilder.Show();
        }

        /// <summary>
        /// Android passes the index of the tapped item as which.
        /// </summary>
        public void OnClick(IDialogInterface dialog, int which)
        {
            SelectedImageSize?.Invoke(uri, Size(which));
        }

        /// <summary>
        /// Maps the clicked index to a size: 0 to 2 give Small, Medium and Large, and any other
        /// index, such as 3, gives Actual.
        /// </summary>
        private ImageSizeMode Size(int which)
        {
            if (which == 0)
                return ImageSizeMode.Small;
            if (which == 1)
                return ImageSizeMode.Medium;
            if (which == 2)
                return ImageSizeMode.Large;
            return ImageSizeMode.Actual;
        }
    }
}
