/*
 * Awaits a task and shows a non-cancelable ProgressDialog on the top activity only when the task
 * has not finished within timeout milliseconds. The dialog then stays up for at least 500 ms more.
 * For example, with the default 200 ms timeout a 300 ms task shows the dialog at about 200 ms and
 * hides it near 700 ms, while a 150 ms task shows nothing. The dialog is dismissed only if the
 * same activity is still on top.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using Android.App;
using Android.OS;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using System.Net.NetworkInformation;
using Android.Net;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class AndroidProgressService : IProgressService
    {
        public async Task<T> WaitFor<T>(Task<T> task, string text = "Loading...", int timeout = 200, bool indicator = true)
        {
            // A faulted or canceled task also wins this race, so its exception is rethrown below
            // without any dialog. A timeout of -1 never elapses, and other negative values make
            // Task.Delay throw.
            var wait = await Task.WhenAny(task, Task.Delay(timeout));

            if(wait == task){
                return await task;
            }

            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            // With indicator false no dialog is created, but the 500 ms minimum wait below still
            // applies once the timeout has passed.
            ProgressDialog dialog = indicator ? new ProgressDialog(activity) : null;

            if (dialog != null)
            {
                dialog.SetMessage(text);
                dialog.SetCancelable(false);
                dialog.SetCanceledOnTouchOutside(false);
                dialog.Show();
            }

            try
            {
                await Task.WhenAll(
                    task,
                    Task.Delay(500) // show progress at least for half a second
                );

                return await task;
            }
            finally
            {
                // Skipped when another activity has come to the top in the meantime.
                if (dialog != null && 
                    Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity == activity)
                {
                    dialog.Dismiss();
                }
            }
        }

        public async Task WaitFor(Task task, string text = "Loading...", int timeout = 200, bool indicator = true)
        {

            var wait = await Task.WhenAny(task, Task.Delay(timeout));

            if(wait == task){
                await task;
                return;
            }


            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            ProgressDialog dialog = new ProgressDialog(activity);
            dialog.SetMessage(text);
            dialog.SetCancelable(false);
            dialog.SetCanceledOnTouchOutside(false);
            dialog.Show();

            try
            {
                await Task.WhenAll(
                    task,
                    Task.Delay(500) // show progress at least for half a second
                );
            }
            finally
            {
                if (Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity == activity)
                {
                    dialog.Dismiss();
                }
            }
        }

        /// <summary>
        /// Invokes the factory immediately, so the work starts before the timeout window opens,
        /// then forwards to the task overload.
        /// </summary>
        public Task<T> WaitFor<T>(Func<Task<T>> task, string text = "Loading...", int timeout = 200, bool indicator = true)
        {
            return WaitFor(task(), text, timeout, true);
        }

        public Task WaitFor(Func<Task> task, string text = "Loading...", int timeout = 200, bool indicator = true)
        {
            return WaitFor(task(), text, timeout, true);
        }

    }
}
