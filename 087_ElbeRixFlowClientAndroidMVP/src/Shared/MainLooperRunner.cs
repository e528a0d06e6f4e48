/*
 * Posts the action to a handler on the Android main looper, so it runs later on the UI thread and
 * not inline.
 */
using System;
using Android.OS;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.MVP.Shared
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
