using System;
using Android.App;
using Android.Runtime;

namespace ElbeRix.Flow.Client.Android
{
    /// <summary>
    /// The app's Application class; the splash screen runs the setup and starts the core app from there.
    /// </summary>
    [Application(Label = "Flow", Icon = "@drawable/icon")]
    public class FlowApplication : Application
    {
        public FlowApplication()
        {
        }

        protected FlowApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
