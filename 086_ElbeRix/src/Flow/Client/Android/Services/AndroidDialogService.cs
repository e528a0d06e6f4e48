/*
 * Shows an AlertDialog on the current top MvxActivity and lets callers await the user's answer.
 * Each overload locks the activity to its current orientation while the dialog is open. It
 * restores the previously requested orientation once a button or a cancel completes the
 * TaskCompletionSource. TrySetResult keeps only the first of these.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Cirrious.MvvmCross.Droid.Views;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Android.Content.PM;
using Cirrious.MvvmCross.ViewModels;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class AndroidDialogService : IDialogService
    {

        /// <summary>
        /// Awaits a one-button dialog. A null acceptText shows "OK", and cancelling counts the same
        /// as accepting.
        /// </summary>
        public async Task ShowDialog(string title, string message, string acceptText)
        {
            var tcs = new TaskCompletionSource<bool>();

            // The top activity must be an MvxActivity. Otherwise activity is null and the
            // following lines throw.
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity as MvxActivity;

            // Saved so that the caller's requested orientation, not the locked one, is put back
            // afterwards.
            var lastOrientation = activity.RequestedOrientation;

            // Maps the current configuration orientation to a fixed requested one. For example, a
            // portrait screen with an unspecified request is locked to Portrait and later set back
            // to unspecified. Any other configuration value locks with Nosensor.
            switch (activity.Resources.Configuration.Orientation)
            {
                case global::Android.Content.Res.Orientation.Landscape:
                    activity.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Landscape;
                    break;
                case global::Android.Content.Res.Orientation.Portrait:
                    activity.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;
                    break;
                default:
                    activity.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Nosensor;
                    break;
            }

            new AlertDialog.Builder(activity)
                .SetMessage(message)
                .SetTitle(title)
                .SetPositiveButton(acceptText ?? "OK", (s, e) => tcs.TrySetResult(true))
                .Show()
                .CancelEvent += (s, e) => tcs.TrySetResult(true);


            // Completes through the button or when the dialog is cancelled, then rotation is
            // restored.
            await tcs.Task;
            activity.RequestedOrientation = lastOrientation;
            await tcs.Task;
        }

        /// <summary>
        /// Two-button variant: accept returns true, while reject or cancel returns false. "OK" and
        /// "Cancel" are used when a label is null.
        /// </summary>
        public async Task<bool> ShowDialog(string title, string message, string acceptText, string rejectText)
        {
            var tcs = new TaskCompletionSource<bool>();
            
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity as MvxActivity;

            var lastOrientation = activity.RequestedOrientation;

            switch (activity.Resources.Configuration.Orientation)
            {
            case global::Android.Content.Res.Orientation.Landscape:
                activity.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Landscape;
                break;
            case global::Android.Content.Res.Orientation.Portrait:
                activity.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;
                break;
            default:
                activity.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Nosensor;
                break;
            }

            new AlertDialog.Builder(activity)
                .SetMessage(message)
                .SetTitle(title)
                .SetPositiveButton(acceptText ?? "OK", (s, e) => tcs.TrySetResult(true))
                .SetNegativeButton(rejectText ?? "Cancel", (s, e) => tcs.TrySetResult(false))
                .Show()
                .CancelEvent += (s, e) => tcs.TrySetResult(false);

            // Waits for the answer first, so the orientation is restored before the result reaches
            // the caller.
            await tcs.Task;
            activity.RequestedOrientation = lastOrientation;
            return await tcs.Task;
        }
    }
}
