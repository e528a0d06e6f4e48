/*
 * Writes each caught .NET exception's message to the Android error log under the tag "Error",
 * passing it both as the log text and inside a new Java exception.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.Android.MVP.Logging
{
    public class ExceptionCaughtLogger : IExceptionCaughtLogger
    {
        public void Caught(System.Exception exception)
        {
            global::Android.Util.Log.Error("Error", new Java.Lang.Exception(exception.Message), exception.Message);
        }
    }
}
