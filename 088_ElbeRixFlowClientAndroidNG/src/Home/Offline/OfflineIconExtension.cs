/*
 * Maps a transaction status to the drawable and tint used for its status icon in the queue group
 * rows.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Presenter.Home.Offline;

namespace ElbeRix.Flow.Client.Android.NG.Home.Offline
{
    public static class OfflineIconExtension
    {
        /// <summary>
        /// One arm for each TransactionStatus; sent and completed items show as done.
        /// </summary>
        public static int ProgressIcon(this TransactionStatus status) =>
            status switch
            {
                TransactionStatus.Pending => Resource.Drawable.icon_schedule,
                TransactionStatus.Running => Resource.Drawable.progress_activity,
                TransactionStatus.Sending => Resource.Drawable.progress_activity,
                TransactionStatus.Sent => Resource.Drawable.icon_done,
                TransactionStatus.Completed => Resource.Drawable.icon_done,
                TransactionStatus.Error => Resource.Drawable.icon_warning
            };

        /// <summary>
        /// Only Error and Pending get theme colours from resources. Every other status falls
        /// through to black. The int from ContextCompat.GetColor is converted to an Android Color.
        /// </summary>
        public static Color GetIconColor(this TransactionStatus status, Context context) =>
            status switch
            {
                TransactionStatus.Error => ContextCompat.GetColor(context, Resource.Color.c020)
                    .ToAndroidColor(),
                TransactionStatus.Pending => ContextCompat.GetColor(context, Resource.Color.c010)
                    .ToAndroidColor(),
                _ => Color.Black
            };
    }
}
