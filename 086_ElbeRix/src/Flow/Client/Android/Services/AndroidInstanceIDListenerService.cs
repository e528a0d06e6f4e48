/*
 * Receives Firebase instance ID token refreshes and stores the new token. The token is always
 * written to shared preferences. With a live session it also updates the runtime session's device
 * token and saves state; otherwise it sets a flag recording that the token changed without a
 * session.
 */
using System;
using Android.App;
using Android.Util;
using Cirrious.CrossCore;
using Firebase.Iid;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.MvvmCross;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;

namespace ElbeRix.Flow.Client.Android.Services
{
	[Service(Exported = true), IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	public class AndroidInstanceIDListenerService : FirebaseInstanceIdService
    {
        static readonly object locker = new object();
        public override void OnTokenRefresh()
		{
			try
			{
                // The static lock serializes concurrent refreshes, so preference writes and
                // session saves do not interleave.
                lock(locker)
                {
                    var refreshedToken = FirebaseInstanceId.Instance.Token;
                    Log.Info("PUSH", "Token refreshed");
                    var sharedPreferencesService = Mvx.Resolve<ISharedPreferencesService>();
                    sharedPreferencesService.PutSharedString(FlowApplication.NOTIFICATION_TOKEN, refreshedToken);
                    if (App.Instance.State != null && App.Instance.State.HasSession)
                    {    
                        App.Instance.State.RuntimeSession.UpdateDeviceToken(refreshedToken);
                        App.Instance.SaveState(App.Instance.State.RuntimeSession);
                    }
                    else{
                        sharedPreferencesService.PutSharedBool(FlowApplication.NOTIFICATION_TOKEN_UPDATED, true);
                    }
                }
             } catch(Exception error){
				// Errors are logged and not rethrown.
				Log.Info("Push", "Register error: " + error.Message);
			}
		}
	}
}
