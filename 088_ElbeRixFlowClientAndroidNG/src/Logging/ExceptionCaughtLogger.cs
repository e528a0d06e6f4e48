/*
 * Writes a caught exception's message to the Android error log under the tag "Error", attaching a
 * Java exception built from that message.
 */
using ElbeRix.Flow.Client.Presenter;
using System;
using Android.Util;

namespace ElbeRix.Flow.Client.Android.NG.Logging;

public class ExceptionCaughtLogger : IExceptionCaughtLogger
{
    public void Caught(Exception exception)
    {
        global::Android.Util.Log.Error("Error", new Java.Lang.Exception(exception.Message), exception.Message);
    }
}
