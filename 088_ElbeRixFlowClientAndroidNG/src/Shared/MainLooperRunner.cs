/*
 * Runs an action on the UI thread by posting it to the main looper; Run returns before the action
 * executes.
 */
using Android.OS;
using ElbeRix.Flow.Client.Presenter.Shared;
using System;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class MainLooperRunner : IUIThreadRunner
    {
        public void Run(Action action)
        {
            using var handler = new Handler(Looper.MainLooper);
            handler.Post(action);
        }
    }
}
