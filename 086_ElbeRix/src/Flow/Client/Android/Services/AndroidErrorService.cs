/*
 * Shows an "Error" dialog for an exception and returns true for the positive button and false for
 * the negative one. It returns null for the neutral button, for any other dismissal, or when no
 * dialog is shown. Orientation is locked while the dialog is open and restored before the result
 * is returned.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Cirrious.CrossCore;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore.Droid.Platform;
using ElbeRix.Flow.Common.Exceptions;


namespace ElbeRix.Flow.Client.Android.Services
{
    public class AndroidErrorService : IErrorService
    {
        public async Task<bool?> ReportError(IMvxViewModel vm, Exception exception, string message = null, string positive = null, string neutral = null, string negative = null)
        {
            // When message is null, the inner exception's message is used if there is one,
            // otherwise the exception's own. In that case exception must be non-null.
            message = message ?? (exception.InnerException != null ? exception.InnerException.Message : exception.Message);

            // Blank messages and DependencyFailedException produce no dialog and a null result.
            if (String.IsNullOrWhiteSpace(message) || exception is DependencyFailedException)
            {
                return null;
            }

            var tcs = new TaskCompletionSource<bool?>();

            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity as MvxActivity;

            // Without an activity on top there is nothing to show the dialog on.
            if (activity == null)
            {
                return null;
            }

            // When a view model is given, the dialog appears only if it is the one the top
            // activity shows. Otherwise null is returned.
            if(vm != null && activity.ViewModel != vm){
                return null;
            }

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

            var builder = new AlertDialog.Builder(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity)
                .SetMessage(message)
                .SetTitle("Error")
                .SetPositiveButton(positive ?? "OK", (s, e) => tcs.TrySetResult(true))
            ;

            // Neutral and negative buttons appear only when their labels are non-empty. The
            // positive button always appears and is labelled "OK" when positive is null.
            if (!String.IsNullOrEmpty(neutral))
            {
                builder.SetNeutralButton(neutral, (s, e) => tcs.TrySetResult(null));
            }

            if (!String.IsNullOrEmpty(negative))
            {
                builder.SetNegativeButton(negative, (s, e) => tcs.TrySetResult(false));
            }

            var dialog = builder.Show();
            // TrySetResult keeps the first result, so this null counts only when no button set one
            // before the dialog was dismissed.
            dialog.DismissEvent += (s, e) => tcs.TrySetResult(null);

            // Orientation is restored once a button is pressed or the dialog is closed another
            // way.
            await tcs.Task;

            activity.RequestedOrientation = lastOrientation;

            return await tcs.Task;
        }


    }
}
